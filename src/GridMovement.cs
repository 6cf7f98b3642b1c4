/*
 * Sends a grid unit to a new random cell on its own side and forces the Idle action once it
 * arrives. Arrival is judged as in GridIntro: no pending path, remaining distance within
 * stoppingDistance, and either no path or zero velocity.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Moving state for units on grid
/// </summary>
public class GridMovement : State {
	[SerializeField]
	private NavMeshAgent agent;
	public bool HasDestination { get; private set; }

	private Vector3 targetPos;

	public override void Enter(StateMachine stateController) {

		if (agent != null) {
			agent.isStopped = false;
			if (Singleton<TileMgr>.Instance.CurrentTile.TileType == TileType.BattleGridCell) {
				// RemoveUnit runs before RandomTileGrid, so the owner is off the grid for its side
				// when the new cell is picked.
				Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.RemoveUnit(stateController.Owner.gameObject , stateController.Owner.GetComponent<Unit>().TileGridSide);
				targetPos = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.RandomTileGrid(stateController.Owner.gameObject, stateController.Owner.GetComponent<Unit>().TileGridSide);
			}

			agent.SetDestination(targetPos);
		}


		HasDestination = true;
	}

	public override void Execute(StateMachine stateController) {
		// The destination is reissued every frame, so the agent keeps heading to the same
		// targetPos.
		agent.SetDestination(targetPos);

		if (!agent.pathPending) {
			if (agent.remainingDistance <= agent.stoppingDistance) {

				if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f) {
					stateController.Owner.GetComponentInParent<GridActionData>().ForceAction(GridActionType.Idle);

				}

			}
		}

		stateController.Owner.GetComponent<Unit>().Animator.SetBool("IsMoving", agent.velocity.magnitude > 0);
		stateController.Owner.GetComponent<Unit>().Animator.SetFloat("Moving", agent.velocity.magnitude);
	}

	public override void Exit(StateMachine stateController) {
		// Clearing and stopping here leaves Idle with a unit at rest.
		agent.ResetPath();
		agent.isStopped = true;
	}
}
