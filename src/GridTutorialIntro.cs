/*
 * Walk-in state for a tutorial grid unit. Enter sends the serialized NavMeshAgent, at the unit's
 * move speed, to the world position of its grid cell. Execute updates the animator every frame and
 * switches the unit to shooting on arrival, and Exit clears the path and stops the agent. Execute
 * uses the agent unchecked, so it must be assigned.
 */
using UnityEngine;
using UnityEngine.AI;

public class GridTutorialIntro : State
{
    [SerializeField] private NavMeshAgent agent;

    public bool HasDestination { get; private set; }
    private Vector3 targetPos;
    public override void Enter(StateMachine stateController)
    {
        if (agent != null)
        {
            agent.speed = stateController.Owner.GetComponent<Unit>().Stats.MoveSpeed.Value;
            agent.isStopped = false;

            // A target is computed only on grid tiles; otherwise targetPos keeps its last value,
            // which is Vector3.zero at first.
            if (Singleton<TileMgr>.Instance.CurrentTile.TileType == TileType.GridTiles)
            {
                Vector2 tilePos = transform.parent.GetComponent<GridTutorialTiki>().TileGridPos;

                targetPos = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(stateController.Owner.gameObject, tilePos);
            }
            agent.SetDestination(targetPos);
        }

        HasDestination = true;
    }

    public override void Execute(StateMachine stateController)
    {
        // Arrival needs a finished path calculation, a remaining distance within the stopping
        // distance, and either no path or zero velocity.
        if (!agent.pathPending && agent.remainingDistance <= agent.stoppingDistance)
        {
            if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
            {
                // In the tutorial sequence named Tutorial2SpawnEnemy, arrival also marks the
                // tutorial wait as done.
                if (Singleton<Tutorial.TutorialMgr>.Instance.CurrentTutorialSequence.name == "Tutorial2SpawnEnemy")
                {
                    Singleton<Tutorial.TutorialMgr>.Instance.IsWaitDone = true;
                }

                stateController.Owner.GetComponentInParent<GridActionData>().ForceAction(GridActionType.Shoot);

            }
        }

        stateController.Owner.GetComponent<Unit>().Animator.SetBool("IsMoving", agent.velocity.magnitude > 0f);
        stateController.Owner.GetComponent<Unit>().Animator.SetFloat("Moving", agent.velocity.magnitude);
    }

    public override void Exit(StateMachine stateController)
    {
        agent.ResetPath();
        agent.isStopped = true;
    }
}
