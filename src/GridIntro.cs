/*
 * Walks a grid unit onto its starting cell. Enter sets the agent speed from the unit's MoveSpeed
 * and picks a random cell on the unit's side. Execute waits for arrival and then forces the Shoot
 * action. The animator's "IsMoving" and "Moving" follow the agent's speed every frame.
 */
using UnityEngine;
using UnityEngine.AI;

public class GridIntro : State {

	[SerializeField]
	private NavMeshAgent agent;


	public bool HasDestination { get; private set; }

	private Vector3 targetPos;

	public override void Enter(StateMachine stateController) {

		if (agent != null) {
			agent.speed = stateController.Owner.GetComponent<Unit>().Stats.MoveSpeed.Value;
			agent.isStopped = false;
			// On any other tile type targetPos keeps its previous value, which is Vector3.zero
			// until first set.
			if (Singleton<TileMgr>.Instance.CurrentTile.TileType == TileType.BattleGridCell) {
				targetPos = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.RandomTileGrid(stateController.Owner.gameObject, stateController.Owner.GetComponent<Unit>().TileGridSide);
			}
			agent.SetDestination(targetPos);
		}

		HasDestination = true;
	}

	public override void Execute(StateMachine stateController) {

		// A unit without an agent has nowhere to walk, so its intro ends at once.
		if (agent == null) {
			stateController.Owner.GetComponentInParent<GridActionData>().ForceAction(GridActionType.Shoot);
			return;
		}

		if (!agent.pathPending) {
			// Arrival needs the path computed and the remaining distance within stoppingDistance.
			// It also needs either no path or zero velocity.
			if (agent.remainingDistance <= agent.stoppingDistance) {
				if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f) {
					stateController.Owner.GetComponentInParent<GridActionData>().ForceAction(GridActionType.Shoot);

				}
			}
		}


		stateController.Owner.GetComponent<Unit>().Animator.SetBool("IsMoving", agent.velocity.magnitude > 0);
		stateController.Owner.GetComponent<Unit>().Animator.SetFloat("Moving", agent.velocity.magnitude);
	}

	public override void Exit(StateMachine stateController) {
		if (agent != null) {
			// Leaves the agent at rest for whichever state follows.
			agent.ResetPath();
			agent.isStopped = true;
		}

	}
}
