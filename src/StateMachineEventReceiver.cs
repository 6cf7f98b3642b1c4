/*
 * Forwards Animator state enter and exit callbacks as C# events carrying the animator, state info
 * and layer index. The events fire for whatever state this behaviour is attached to. The stateName
 * field is only stored and exposed through StateName and plays no part in raising events.
 */
using UnityEngine;

public delegate void StateMachineEventHandler(object sender, StateMachineEventArgs e);

public class StateMachineEventArgs : System.EventArgs
{
    public Animator animator;
    public AnimatorStateInfo stateInfo;
    public int layerIndex;

    public StateMachineEventArgs(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        this.animator = animator;
        this.stateInfo = stateInfo;
        this.layerIndex = layerIndex;
    }
}

public class StateMachineEventReceiver : StateMachineBehaviour
{
    [SerializeField]
    private string stateName;

    public string StateName => stateName;

    public event StateMachineEventHandler StateExited;
    public event StateMachineEventHandler StateEntered;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // With no subscribers it returns before allocating event args.
        if (StateEntered == null)
            return;

        StateEntered(this, new StateMachineEventArgs(animator, stateInfo, layerIndex));
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Same early return as on enter.
        if (StateExited == null)
            return;

        StateExited(this, new StateMachineEventArgs(animator, stateInfo, layerIndex));
    }
}
