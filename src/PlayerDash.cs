/*
 * The dash state. On entry it resets the controller's dash cooldown, triggers the Dash animation
 * and turns on the trails. Each frame it pushes the character forward at dashBoost until
 * dashDuration has passed, then raises DashComplete, which the controller uses to switch back to
 * move. Exit turns the trails off.
 */
using UnityEngine;

public class PlayerDash : State
{
  public event System.Action DashComplete;

  [SerializeField]
  private TrailRenderer[] trailRenderers;

  [SerializeField]
  private float dashBoost = 5;

  [SerializeField]
  private float dashDuration = 0.25f;

  private float timestamp = 0;
  public override void Enter(StateMachine stateController)
  {
    stateController.Owner.GetComponent<PlayerController>().DashCooldownTimer = 0;
    timestamp = 0;
    stateController.Owner.GetComponent<PlayerController>().Animator.SetTrigger("Dash");

    foreach (var trail in trailRenderers)
    {
      trail.enabled = true;
    }
  }

  public override void Execute(StateMachine stateController)
  {
    if (timestamp < dashDuration)
    {
      // SimpleMove takes a speed per second, so a boost of 5 for 0.25 s covers about 1.25 units.
      stateController.Owner.GetComponent<PlayerController>().Controller.SimpleMove(transform.forward * dashBoost);
      timestamp += Time.deltaTime;
    }
    else
    {
      DashComplete.Invoke();
    }
  }

  public override void Exit(StateMachine stateController)
  {
    foreach (var trail in trailRenderers)
    {
      trail.enabled = false;
    }
  }
}
