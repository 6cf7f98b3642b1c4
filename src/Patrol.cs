/*
 * Makes an enemy wander inside its MovementBounds. Enter sets the speed from MoveSpeed and
 * requests a destination from UnitHelper.GetNextDestination. Execute requests a new one whenever
 * the agent has no usable path and counts each in WaypointCounter. Every step is skipped while the
 * agent is disabled, and Exit resets the counter and stops the agent.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// For both movement and waypoint patrol
/// </summary>
public class Patrol : State, IStatScalable {
    public enum MovementType {
        Waypoints,
        BoundBox
    }

    [SerializeField]
    private NavMeshAgent agent;

    private MovementBounds bounds;
    public MovementBounds Bounds {
        get => bounds;
        set => bounds = value;
    }    

    [SerializeField]
    private int waypointCount;
    public int WaypointCount {
        get => waypointCount;
    }
    
    public int WaypointCounter { get; private set; }
    
    public override void Enter(StateMachine stateController) {
        bounds = stateController.Owner.GetComponent<Enemy>().Bounds;
        
        // Missing bounds are only logged, and Enter continues with them.
        if (!bounds) {
            Debug.LogError("No bounds referenced!");
        }
        
        if (agent.enabled) {
            agent.speed = stateController.Owner.GetComponent<Enemy>().Stats.MoveSpeed.Value;
            agent.isStopped = false;
            agent.SetDestination(UnitHelper.GetNextDestination(bounds));
        }
    }

    public override void Execute(StateMachine stateController) {
        if (!agent.enabled) {
            return;
        }

        // A stale path, or no path once the old destination is reached, both start the next leg.
        // After three reached points WaypointCounter is 3.
        if (agent.isPathStale || (!agent.pathPending && !agent.hasPath)) {
            WaypointCounter++;
            if (agent.enabled) {
                agent.SetDestination(UnitHelper.GetNextDestination(bounds));
            }
        }
        
        
        
        stateController.Owner.GetComponent<Enemy>().Animator.SetBool("IsMoving" , agent.velocity.magnitude > 0);
        stateController.Owner.GetComponent<Enemy>().Animator.SetFloat("Moving" , agent.velocity.magnitude);
    }

    public override void Exit(StateMachine stateController) {
        // The counter counts legs per visit to this state only.
        WaypointCounter = 0;

        if (agent.enabled) {
            agent.ResetPath();
            agent.isStopped = true;
        }
    }

    public void ScaleStats(int level) {
    }
}
