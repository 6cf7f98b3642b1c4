/*
 * Makes a grid unit fire a fixed number of projectiles at a target and then return to Idle.
 * Execute only starts the "ThrowSpear" animation. The projectile is spawned by OnShootAnimationKey
 * when the animation event fires, and OnPrepareShoot plays a throw sound from the same helper.
 * Enemy-side units aim at the player, and player-side units aim at a random target from their
 * Companion. The shot count and timer reset on both Enter and Exit.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Shooting state for units on grid
/// </summary>
public class GridShoot : State {
	[SerializeField]
	private int m_maxShot = 1;
	[SerializeField]
	private int m_curShot = 0;
	/// <summary>
	/// Half-widths of the random scatter around the target, 0.5 on X and 0.5 on Z.
	/// </summary>
	private Vector2 m_offSetTarget = new Vector2(0.5f, 0.5f);
	private float m_shotTimer;

	[SerializeField]
	private GameObject projectilePrefab;

	[SerializeField]
	private AnimationEventHelper shootAnimationEvent;

	[Layer]
	[SerializeField]
	private int projectileLayer;

	[SerializeField]
	private Transform throwingPoint;

	private NavMeshAgent agent;

	[SerializeField]
	private Transform target;

	private Animator animator;

	private Unit owner;
	private bool isInit;

	public override void Enter(StateMachine stateController) {
		// Handlers are subscribed only on the first Enter. Without isInit each re-entry would add
		// another subscription, and each key would spawn one extra projectile per subscription.
		if (!isInit) {
			agent = stateController.Owner.GetComponent<NavMeshAgent>();
			owner = stateController.Owner.GetComponent<Unit>();
			animator = stateController.Owner.GetComponent<Unit>().Animator;
			shootAnimationEvent.AnimationKeyed += OnShootAnimationKey;
			shootAnimationEvent.PrepareShootKeyed += OnPrepareShoot;
			isInit = true;
		}

		if (stateController.Owner.GetComponent<Unit>().TileGridSide == TileSide.Enemy) {
			if (Singleton<GameController>.Instance.Player) {
				target = Singleton<GameController>.Instance.Player.transform;
			}
		}
		else {
			target = stateController.Owner.GetComponent<Companion>().GetRandomTarget;
		}

		m_curShot = 0;
		m_shotTimer = 0f;
	}

	public override void Execute(StateMachine stateController) {

		if (stateController.Owner.GetComponent<Unit>().TileGridSide == TileSide.Player) {
			if (!stateController.Owner.GetComponent<Companion>().HasAvailableTarget) { 
				// A player-side unit with no available target waits here without turning or
				// counting time.
				return;
			}

			if (target == null) {
				
				target = stateController.Owner.GetComponent<Companion>().GetRandomTarget;
			}
		}


		Vector3 dir = target.position - stateController.Owner.transform.position;
		dir.y = 0; 
		var rotation = Quaternion.LookRotation(dir);
		stateController.Owner.transform.rotation = rotation;

		m_shotTimer += Time.deltaTime;

		// Either the shot limit or a dead target ends the state. With m_maxShot 1, the frame after
		// the first counted shot forces Idle.
		if (m_maxShot <= m_curShot || !target.GetComponent<Health>().IsAlive) {
			base.GetComponentInParent<GridActionData>().ForceAction(GridActionType.Idle);
		}
		else {
			// For example, with atkInterval 0.8 a shot is counted on the first frame the timer
			// passes 0.8 seconds.
			if (stateController.Owner.GetComponent<Unit>().Stats.atkInterval < m_shotTimer) {
				if (m_curShot < m_maxShot) {
					if (stateController.Owner.GetComponent<GridActionData>().CurActionType == GridActionType.Shoot) {
						// The trigger fires only while the action is Shoot and the agent has no
						// path, but the shot is counted and the timer reset either way.
						if (agent.isPathStale || (!agent.pathPending && !agent.hasPath)) {
							animator.SetTrigger("ThrowSpear");
						}
					}

					m_curShot++;
					m_shotTimer = 0f;
				}
			}
		}

	}

	public override void Exit(StateMachine stateController) {
		if (target != null) {
			// A dead target is dropped so the next Enter or Execute picks a new one.
			if (target.GetComponent<Health>().IsAlive == false) {
				target = null;
			}
		}

		m_curShot = 0;
		m_shotTimer = 0f;
	}

	private void OnPrepareShoot() {
		var pjScript = projectilePrefab.GetComponent<Projectile>();
		var audioClips = pjScript.GetSfxThrow;
		Singleton<AudioMgr>.Instance.PlaySFX(audioClips[UnityEngine.Random.Range(0, audioClips.Length)]);
	}

	private void OnShootAnimationKey() {
		if (target == null) {
			target = GetComponentInParent<Companion>().GetRandomTarget;
		}

		Vector3 targetPoint;
		// The aim point is uniform within a 1 by 1 square centred on the target, at the target's
		// height. A target at x 4 gives x between 3.5 and 4.5.
		float randomX = UnityEngine.Random.Range(target.position.x - m_offSetTarget.x, target.position.x + m_offSetTarget.x);
		float randomZ = UnityEngine.Random.Range(target.position.z - m_offSetTarget.y, target.position.z + m_offSetTarget.y);
		targetPoint = new Vector3(randomX, target.position.y, randomZ);

		GameObject projectileObj = Instantiate(
			projectilePrefab,
			throwingPoint.position,
			Quaternion.LookRotation(throwingPoint.up, throwingPoint.forward)
		);

		projectileObj.layer = projectileLayer;
		projectileObj.GetComponent<Projectile>().Initialize(gameObject);
		// The velocity comes from Projectile.HitTargetAtTime, with AtkDuration as the flight time
		// under Physics.gravity. The marker uses that same duration and the projectile's radius.
		projectileObj.GetComponent<Rigidbody>().velocity = Projectile.HitTargetAtTime(projectileObj.transform.position, targetPoint, Physics.gravity, owner.Stats.AtkDuration.Value);
		Singleton<MarkersManager>.Instance.SpawnMarker(targetPoint, projectileObj.GetComponent<Projectile>(), owner.Stats.AtkDuration.Value, projectileObj.GetComponent<Projectile>().radius, ColorType.Red);
	}
}
