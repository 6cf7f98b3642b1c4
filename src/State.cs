using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A script with the ability to make use of StateMachine. Composed of multiple states.
/// </summary>
public abstract class State : MonoBehaviour {
    [HideInInspector]
    public List<Transition> transitions = new List<Transition>();
        
    /// <summary>
    /// At most one transition per target state; a duplicate is ignored, not replaced.
    /// </summary>
    public void AddTransition(Transition transition) {
        if (!HasTransition(transition.target)) {
            transition.origin = this;
            transitions.Add(transition);
        }
    }
    
    public bool HasTransition(State targetState) {
        return transitions.Any(trans => trans.target.Equals(targetState));
    }
    
    /// <summary>
    /// Each state gets Enter once on entry, then Execute repeatedly, then Exit on leaving.
    /// </summary>
    public abstract void Enter(StateMachine stateController);

    public abstract void Execute(StateMachine stateController);

    public abstract void Exit(StateMachine stateController);
}
