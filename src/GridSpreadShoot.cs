/*
 * Makes an enemy grid unit throw fans of projectiles at the player. Execute turns the unit toward
 * the player and triggers "ThrowSpear" every atkInterval, up to m_maxShot times, then forces Idle.
 * Each animation key spawns one projectile per offset in a row laid across the line to the target,
 * each with its own landing marker. Target, agent, owner and animator are cached on the first
 * Enter only, when the key handler is also subscribed.
 */
using UnityEngine;
using UnityEngine.AI;

public class GridSpreadShoot : State {
	[SerializeField]
	private int m_maxShot = 1;
	[SerializeField]
	private int m_curShot = 0;
	[SerializeField]
	private float m_shotInterval = 1f;
	[SerializeField]
	private float m_shotTimer;
	[SerializeField]
	private float m_spreadCount = 3f;
	[SerializeField]
	private float m_spreadOffSet = 1.5f;

	[SerializeField]
	private GameObject projectilePrefab;

	[SerializeField]
	private AnimationEventHelper shootAnimationEvent;

	[Layer]
	[SerializeField]
	private int projectileLayer;

	[SerializeField]
	private Transform throwingPoint;

	[SerializeField]
	private NavMeshAgent agent;
	private Transform target;
	private Animator animator;
	private Enemy owner;
	private bool isInit;

	public override void Enter(StateMachine stateController) {
		if (!isInit) {
			agent = stateController.Owner.GetComponent<NavMeshAgent>();
			owner = stateController.Owner.GetComponent<Enemy>();
			// The player transform is fixed at the first Enter and reused on every later entry.
			target = Singleton<GameController>.Instance.Player.transform;
			animator = stateController.Owner.GetComponent<Enemy>().Animator;
			shootAnimationEvent.AnimationKeyed += OnShootAnimationKey;
			isInit = true;
		}

		m_curShot = 0;
		m_shotTimer = 0f;
	}

	public override void Execute(StateMachine stateController) {
		Vector3 dir = target.position - stateController.Owner.transform.position;
		dir.y = 0;
		var rotation = Quaternion.LookRotation(dir);
		stateController.Owner.transform.rotation = rotation;



		m_shotTimer += Time.deltaTime;


		if (stateController.Owner.GetComponent<Enemy>().Stats.atkInterval < m_shotTimer) {
			if (m_curShot < m_maxShot) {


				if (stateController.Owner.GetComponent<GridActionData>().CurActionType == GridActionType.Shoot) {
					if (agent.isPathStale || (!agent.pathPending && !agent.hasPath)) {
						animator.SetTrigger("ThrowSpear");
					}
				}

				m_curShot++;

				m_shotTimer = 0f;
			}
		}

		// This check follows the firing block, so Idle is forced on the same frame the last shot
		// is counted.
		if (m_maxShot <= m_curShot) {
			base.GetComponentInParent<GridActionData>().ForceAction(GridActionType.Idle);
		}
	}

	public override void Exit(StateMachine stateController) {
	}

	private void OnShootAnimationKey() {
		GameObject projectileObj = null;

		//Max && Min Value (-max <= x <= max ) , max = spreadCount / 2; spreadCount > 0;
		//Spread Shots
		GameObject point = new GameObject();
		GameObject offsetPoint = new GameObject();
		point.name = "Point";

		// The helper sits at the target and looks back at the shooter. Its local X axis therefore
		// lies across that line, and offsets along it spread the shots sideways.
		point.transform.position = target.position;
		point.transform.LookAt(transform.position);

		// The loop runs from -(int)m_spreadCount / 2 to +(int)m_spreadCount / 2. With 3 this gives
		// i = -1, 0, 1, so three aim points at -1.5, 0 and +1.5. An even count such as 4 gives -2
		// to 2, five shots, so the number of shots is always odd.
		for (int i = -  ((int)m_spreadCount / 2) ; i <= ((int)m_spreadCount / 2) ; i++ ) {

			offsetPoint.transform.SetParent(point.transform);
			offsetPoint.transform.localPosition = new Vector3(i * m_spreadOffSet , 0 ,0) ;

			Vector3 targetPoint = offsetPoint.transform.position;


			projectileObj = Instantiate(
				projectilePrefab,
				throwingPoint.position,
				Quaternion.LookRotation(throwingPoint.up, throwingPoint.forward)
				);


			projectileObj.layer = projectileLayer;
			projectileObj.GetComponent<Projectile>().Initialize(gameObject);
			projectileObj.GetComponent<Rigidbody>().velocity = Projectile.HitTargetAtTime(projectileObj.transform.position, targetPoint, Physics.gravity, owner.Stats.AtkDuration.Value);
			Singleton<MarkersManager>.Instance.SpawnMarker(targetPoint, projectileObj.GetComponent<Projectile>(), owner.Stats.AtkDuration.Value, projectileObj.GetComponent<Projectile>().radius, ColorType.Red);
		}
		// Both helper objects are created anew on each key and destroyed here after the loop.
		Destroy(offsetPoint);
		Destroy(point);
	}
}
