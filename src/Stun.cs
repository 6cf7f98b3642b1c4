/*
 * Freezes the owner Enemy: Enter clears the IsMoving animator flag and stops its navigation agent,
 * Exit lets the agent move again, and Execute does nothing.
 */
using UnityEngine;

public class Stun : State
{
	public override void Enter(StateMachine stateController)
	{
		stateController.Owner.GetComponent<Enemy>().Animator.SetBool("IsMoving", false);
		stateController.Owner.GetComponent<Enemy>().Agent.isStopped = true;
	}

	public override void Execute(StateMachine stateController)
	{
	}

	public override void Exit(StateMachine stateController)
	{
		stateController.Owner.GetComponent<Enemy>().Agent.isStopped = false;
	}

}
