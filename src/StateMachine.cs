using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Is used to control the state of object with states
/// </summary> 
public class StateMachine
{
    /// <summary>
    /// List of State to be use
    /// </summary>
    [SerializeField]
    private List<State> states;
    /// <summary>
    /// Owner of this state
    /// </summary>
    public GameObject Owner { get; set; }
    /// <summary>
    /// Previous and current State of this Object
    /// </summary>
    public State PreviousState { get; private set; }
    public State CurrentState { get; private set; }

    /// <summary>
    /// currentState is not entered here, so the initial state's Enter never runs; it should be one
    /// of states.
    /// </summary>
    public StateMachine(GameObject owner, State[] states, State currentState)
    {
        this.states = new List<State>(states);
        this.CurrentState = currentState;
        Owner = owner;
    }

    /// <summary>
    /// Called to update the current state and check the transition state
    /// </summary>
    public void Update()
    {

        // Execute runs before transitions, so a state acts at least one frame before leaving.
        CurrentState.Execute(this);
        CheckTransitions();
    }

    /// <summary>
    /// Called to Change the state, but it will check if the state is exist in this.state, when not it will Warn with Debug.LogWarning
    /// </summary>
    /// <param name="state"></param>
    public void ChangeState(State state)
    {
        // Unknown states are ignored with a warning, leaving the current state running.
        if (!states.Contains(state))
        {
            Debug.LogWarning("State not found");
            return;
        }

        this.PreviousState = this.CurrentState;
        // Old state exits before the new one enters; CurrentState changes only after Enter
        // returns.
        PreviousState.Exit(this);
        DebugMode.LogAI("[" + Owner.name + "][AI][ChangeState][Exit] " + this.PreviousState.ToString());
        state.Enter(this);
        this.CurrentState = state;
        DebugMode.LogAI("[" + Owner.name + "][AI][ChangeState][Enter] " + this.CurrentState.ToString());
    }


    /// <summary>
    /// Called to check all transitions and evaluate the condition
    /// </summary>
    private void CheckTransitions()
    {
        // The first true condition of the current state changes it; the new state's transitions
        // are checked from the next frame on.
        foreach (var transition in CurrentState.transitions)
        {
            // Transitions with no target are skipped.
            if (!transition.target)
            {
                continue;
            }

            if (transition.condition())
            {
                this.PreviousState = this.CurrentState;
                PreviousState.Exit(this);
                DebugMode.LogAI("[" + Owner.name + "][AI][Transition][Exit] " + this.PreviousState.ToString());
                transition.target.Enter(this);
                this.CurrentState = transition.target;
                DebugMode.LogAI("[" + Owner.name + "][AI][Transition][Enter] " + this.CurrentState.ToString());
                break;
            }
        }
    }

 

}
