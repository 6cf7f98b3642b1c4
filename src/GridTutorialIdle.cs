/*
 * Idle state for a tutorial grid unit. Enter stops its NavMeshAgent, clears the IsMoving flag and
 * picks a random idle time between the Stats minimum and maximum. Execute keeps enemy-side units
 * facing the player on the horizontal plane and others facing +X, and once the time passes while
 * the unit's action is still Idle, it forces Idle again. Exit lets the agent move.
 */
using UnityEngine;
using UnityEngine.AI;

public class GridTutorialIdle : State
{



    public float IdleTimer { get; private set; }

    public Transform target;
    float idleTime;




    public override void Enter(StateMachine stateController)
    {
        target = Singleton<GameController>.Instance.Player.transform;
        stateController.Owner.GetComponent<Unit>().Animator.SetBool("IsMoving", false);

        if (stateController.Owner.GetComponent<NavMeshAgent>() != null)
        {
            stateController.Owner.GetComponent<NavMeshAgent>().isStopped = true;
        }

        if (stateController.Owner.GetComponent<Unit>().TileGridSide == TileSide.Enemy)
        {
            stateController.Owner.transform.rotation = Quaternion.LookRotation(target.transform.position);
        }
        else
        {
            stateController.Owner.transform.rotation = Quaternion.LookRotation(Vector3.right);
        }

        IdleTimer = 0;
        // Float Random.Range includes both bounds; the timer resets here so each entry waits a
        // fresh duration.
        idleTime = Random.Range(stateController.Owner.GetComponent<Stats>().idleMinTime, stateController.Owner.GetComponent<Stats>().idleMaxTime);
    }

    public override void Execute(StateMachine stateController)
    {
        IdleTimer += Time.deltaTime;

        if (stateController.Owner.GetComponent<Unit>().TileGridSide == TileSide.Enemy)
        {
            if (target != null)
            {
                Vector3 direction = target.position - stateController.Owner.transform.position;
                // Dropping y keeps the unit upright when the player stands higher or lower.
                direction.y = 0;
                Quaternion lookRotation = Quaternion.LookRotation(direction);
                stateController.Owner.transform.rotation = lookRotation;
            }
        }
        else
        {
            stateController.Owner.transform.rotation = Quaternion.LookRotation(Vector3.right);
        }

        if (IdleTimer >= idleTime)
        {
            if(stateController.Owner.GetComponent<GridActionData>().CurActionType == GridActionType.Idle){
            // Resetting first stops the check from firing on every later frame if the same state
            // stays active.
            IdleTimer = 0;
            stateController.Owner.GetComponentInParent<GridActionData>().ForceAction(GridActionType.Idle);
            }
        }
    }

    public override void Exit(StateMachine stateController)
    {
        IdleTimer = 0;

        if (stateController.Owner.GetComponent<NavMeshAgent>() != null)
        {
            stateController.Owner.GetComponent<NavMeshAgent>().isStopped = false;
        }
    }
}
