/*
 * Plays an enemy's death. On entry it stops the navmesh agent if the agent stands on the mesh,
 * turns the body toward a target, moves the enemy's colliders to the "CollideWithGroundOnly" layer
 * and sets the animator's "Dead" flag. Execute then counts time on the ground. After
 * onGroundDuration seconds it clears the flag, removes the enemy from the spawner's tile list and
 * destroys the owner object. The first Execute sets isDying, so an Enter called again while dying
 * skips the facing, layer and animation steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Basic state to show death
/// </summary>
public class Death : State {
	private float onGroundTimestamp;
	private bool isDying;

	[SerializeField]
	private float onGroundDuration = 3f;
	/// <summary>
	/// Search radius for NavMesh.SamplePosition in IsAgentOnNavMesh.
	/// </summary>
	private float onMeshThreshold = 3f;
	public override void Enter(StateMachine stateController) {
		var agent = stateController.Owner.GetComponent<Enemy>().Agent;
		var player = Singleton<GameController>.Instance.Player;

		Transform target = null;

		if (player == null) {
			target = gameObject.transform;
		}
		else {
			target = Singleton<GameController>.Instance.Player.transform;
		}

		// Outside boss stages the detector's target replaces the player or fallback object. That
		// target can be null, which skips the turn below.
		if (!Singleton<EnemySpawner>.Instance.IsBossStage) {
			if (stateController.Owner.GetComponent<Enemy>().Detector != null) {
				target = stateController.Owner.GetComponent<Enemy>().Detector.Target;
			}
		}

		// Unity accepts isStopped and ResetPath only from an agent placed on a NavMesh, so an
		// agent that is off the mesh is left alone.
		if (agent != null) {
			if (IsAgentOnNavMesh(agent.gameObject)) {
				agent.isStopped = true;
				agent.ResetPath();
			}
		}

		if (!isDying) {
			if (target) {
				Vector3 dir = target.position - stateController.Owner.transform.position;
				// A zero height keeps the turn around the vertical axis only.
				dir.y = 0;
				var rotation = Quaternion.LookRotation(dir);
				stateController.Owner.transform.rotation = rotation;
			}

			foreach (var collider in stateController.Owner.GetComponent<Enemy>().Colliders) {
				collider.gameObject.layer = LayerMask.NameToLayer("CollideWithGroundOnly");
			}

			stateController.Owner.GetComponent<Enemy>().Animator.SetBool("Dead", true);
		}
	}

	public override void Execute(StateMachine stateController) {
		// With the default 3 seconds at 60 frames per second, removal comes about 180 frames after
		// the first Execute.
		if (onGroundTimestamp >= onGroundDuration) {
			isDying = false;
			onGroundTimestamp = 0f;
			stateController.Owner.GetComponent<Enemy>().Animator.SetBool("Dead", false);
			Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile.Remove(stateController.Owner.GetComponent<Enemy>());
			Destroy(stateController.Owner.gameObject);
		}
		else {
			onGroundTimestamp += Time.deltaTime;
			isDying = true;
		}
	}

	public override void Exit(StateMachine stateController) {
	}

	public bool IsAgentOnNavMesh(GameObject agentObject) {
		Vector3 agentPosition = agentObject.transform.position;
		NavMeshHit hit;

		// Check for nearest point on navmesh to agent, within onMeshThreshold
		if (NavMesh.SamplePosition(agentPosition, out hit, onMeshThreshold, NavMesh.AllAreas)) {
			// Check if the positions are vertically aligned
			if (Mathf.Approximately(agentPosition.x, hit.position.x)
				&& Mathf.Approximately(agentPosition.z, hit.position.z)) {
				// Lastly, check for height
				return agentPosition.y >= hit.position.y;
			}
		}

		return false;
	}
}
