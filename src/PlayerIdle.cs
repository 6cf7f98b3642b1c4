/*
 * The idle state clears IsMoving on entry and turns the player to face world +X each frame. It
 * reads the animator through Player rather than PlayerController.
 */
using UnityEngine;

public class PlayerIdle : State
{
  public override void Enter(StateMachine stateController)
  {
    stateController.Owner.GetComponent<Player>().Animator.SetBool("IsMoving", false);
  }

  public override void Execute(StateMachine stateController)
  {    
    transform.LookAt(transform.position + Vector3.right * 5);
  }

  public override void Exit(StateMachine stateController)
  {
  }
}
