/*
 * Default enemy state. Enter stops the agent if it is enabled and clears "IsMoving". Execute turns
 * the enemy toward the player every frame while IdleTimer grows. IdleTimer is reset only on Exit,
 * where the agent also resumes.
 */
using UnityEngine;

/// <summary>
/// Base state for all AI start off
/// </summary>
[System.Serializable]
public class Idle : State {
	public float IdleTimer { get; private set; }
	public float IdleTime { get; private set; }
	public Transform target;

	public override void Enter(StateMachine stateController) {
		target = Singleton<GameController>.Instance.Player.transform;

		stateController.Owner.GetComponent<Enemy>().Animator.SetBool("IsMoving", false);


		if (stateController.Owner.GetComponent<Enemy>().Agent.enabled) {
			stateController.Owner.GetComponent<Enemy>().Agent.isStopped = true;
		}
	}

	public override void Execute(StateMachine stateController) {
		// Unlike the grid states, the look direction below keeps its vertical component.
		IdleTimer += Time.deltaTime;

		if (target != null) {
			// Looks from this enemy toward the player.
			stateController.Owner.transform.rotation = Quaternion.LookRotation(target.transform.position - stateController.Owner.transform.position);

		}
	}

	public override void Exit(StateMachine stateController) {
		IdleTimer = 0f;

		if (stateController.Owner.GetComponent<Enemy>().Agent.enabled) {
			stateController.Owner.GetComponent<Enemy>().Agent.isStopped = false;
		}
	}
}
