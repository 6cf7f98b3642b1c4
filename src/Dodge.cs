/*
 * Moves an enemy out of the way of a hit. After a random reaction delay it turns its back to the
 * hit point recorded by the enemy's Dodger and walks to a navmesh point in front of it. It raises
 * dodgeExit once that path is done. isDodging splits Execute into a start phase and a finish
 * phase, and the delay gates only the start.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

[Serializable]
public class DodgeStats {
	public float minReactTime;
	public float maxReactTime;
	public float hitRadius;
	public float dodgeDistance;
}
public class Dodge : State {
	[SerializeField]
	private DodgeStats dodgeStats;
	private float reactValue ;

	private bool isDodging;
	private float reactTimestamp;
	private NavMeshAgent agent;



	public override void Enter(StateMachine stateController) {
		stateController.Owner.GetComponent<Enemy>().Agent.ResetPath();
		// The delay is drawn once per Enter, for example between 0.2 and 0.5 seconds.
		reactValue = UnityEngine.Random.Range(dodgeStats.minReactTime , dodgeStats.maxReactTime); 
		agent = stateController.Owner.GetComponent<Enemy>().Agent;
	}

	public override void Execute(StateMachine stateController) {
		if (reactTimestamp < reactValue && !isDodging) {
			reactTimestamp += Time.deltaTime;
			return;
		}

		reactTimestamp = 0f;
		agent.isStopped = false;

		if (agent.isPathStale || (!agent.pathPending && !agent.hasPath)) {
			if (!isDodging) {
				// Looking along the vector from the hit point to the enemy makes forward point
				// away from the hit.
				agent.gameObject.transform.rotation = Quaternion.LookRotation(agent.gameObject.transform.position -  agent.GetComponent<Enemy>().Dodger.DodgeHit.point);

				 	// The distance is hitRadius times dodgeDistance, for example 2 × 1.5 = 3 units
				 	// ahead.
				 	Vector3 dodgePosition = agent.gameObject.transform.position + agent.gameObject.transform.forward * dodgeStats.hitRadius * dodgeStats.dodgeDistance;

				
					NavMeshHit meshHit;
					
					NavMesh.SamplePosition(dodgePosition, out meshHit, 5, NavMesh.AllAreas);

					// The sampled point is then clamped to the enemy's movement bounds.
					agent.SetDestination(UnitHelper.ClampToBounds(meshHit.position , stateController.Owner.GetComponent<Enemy>().Bounds));
					isDodging = true;
			}
			else {
				// In the second phase an idle path means the dodge walk has ended.
				isDodging = false;
				dodgeExit.Invoke();

			}
		}



		stateController.Owner.GetComponent<Enemy>().Animator.SetBool("IsMoving" , agent.velocity.magnitude > 0);
	}

	public override void Exit(StateMachine stateController) {
		agent.ResetPath();
		stateController.Owner.GetComponent<Enemy>().Animator.SetBool("IsMoving" , agent.velocity.magnitude > 0);

	}

	public event Action dodgeExit;

}
