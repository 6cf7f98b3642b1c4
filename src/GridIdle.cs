/*
 * Keeps a grid unit in place with its agent stopped for a random time between its idleMinTime and
 * idleMaxTime, then asks GridActionData for the next action. Enemy-side units keep turning toward
 * the player on the horizontal plane, and player-side units face world +X. Exit resumes the agent
 * for the following state.
 */
using UnityEngine;
using UnityEngine.AI;


/// <summary>
/// Idling state for units on grid
/// </summary>
public class GridIdle : State {
	public Transform target;
	public float IdleTimer { get; private set; }

	private float idleTime;

	public override void Enter(StateMachine stateController) {
		target = Singleton<GameController>.Instance.Player.transform;
		stateController.Owner.GetComponent<Unit>().Animator.SetBool("IsMoving", false);

		if (stateController.Owner.GetComponent<NavMeshAgent>() != null) {
			stateController.Owner.GetComponent<NavMeshAgent>().isStopped = true;
		}

		if (stateController.Owner.GetComponent<Unit>().TileGridSide == TileSide.Enemy) {
			stateController.Owner.transform.rotation = Quaternion.LookRotation(target.transform.position);
		}
		else {
			stateController.Owner.transform.rotation = Quaternion.LookRotation(Vector3.right);
		}


		IdleTimer = 0f;
		// The wait is drawn on every Enter, for example anywhere from 1 to 3 seconds.
		idleTime = UnityEngine.Random.Range(stateController.Owner.GetComponent<Stats>().idleMinTime, stateController.Owner.GetComponent<Stats>().idleMaxTime);
	}

	public override void Execute(StateMachine stateController) {
		IdleTimer += Time.deltaTime;

		if (stateController.Owner.GetComponent<Unit>().TileGridSide == TileSide.Enemy) {
			if (target != null) {
				var dir = target.position - stateController.Owner.transform.position;
				dir.y = 0;

				var rotation = Quaternion.LookRotation(dir);
				stateController.Owner.transform.rotation = rotation;
			}
		}
		else {
			stateController.Owner.transform.rotation = Quaternion.LookRotation(Vector3.right);
		}



		// If the current action is no longer Idle, the timer keeps growing and nothing is called.
		if (IdleTimer >= idleTime && stateController.Owner.GetComponent<GridActionData>().CurActionType == GridActionType.Idle) {
			IdleTimer = 0f;
			// NextAction is looked up on the parent, while the check above reads the owner's own
			// component.
			stateController.Owner.GetComponentInParent<GridActionData>().NextAction();

		}
	}

	public override void Exit(StateMachine stateController) {
		IdleTimer = 0f;
		if (stateController.Owner.GetComponent<NavMeshAgent>() != null) {
			stateController.Owner.GetComponent<NavMeshAgent>().isStopped = false;
		}
	}
}
