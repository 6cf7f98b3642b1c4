/*
 * Runs a boss that throws a series of arcing projectiles at the player. Execute turns the owner
 * toward the player and sets the ShootAttack trigger whenever it faces within 5 degrees and the
 * previous throw has completed. Animation keys raise the owner Enemy's ShotFired at the start,
 * release a projectile timed by Projectile.HitTargetAtTime together with a ground marker, and
 * allow attacking again at completion. Once ShotFired reaches maxShot, a one-second delayed call
 * unsubscribes the handlers and sets PatternNext to the enum value 1 or 2.
 */
using UnityEngine;

public class WarchiefAttack : State
{
	#region FIELD

	#region HEADER: STATS

	[Header("Stats")]
	[SerializeField]
	private float projectileSpeed = 5.0f;

	[SerializeField]
	private float rotationSpeed = 5.0f;

	/// <summary>
	/// Flight time for both HitTargetAtTime and the landing marker; it is one second and is not
	/// exposed in the Inspector.
	/// </summary>
	private float atkDuration = 1.0f;
	#endregion HEADER: STATS

	#region SPACE & HEADER: REFERENCE

	[Space(20)]
	[Header("References")]
	[SerializeField]
	private GameObject projectilePrefab;

	[SerializeField]
	private AnimationEventHelper shootAnimationEvent;

	[SerializeField]
	private Transform shootingPoint;

	#endregion SPACE & HEADER: REFERENCE

	#region SPACE & HEADER: LAYERS & TAGS

	[Space(20)]
	[Header("Layers and Tags")]
	[Layer]
	[SerializeField]
	private int projectileLayer;

	#endregion SPACE & HEADER: LAYERS & TAGS

	#region CUSTOM FIELD

	private Transform target;

	private Animator animator;

	private bool isInit = false;

	private bool isAttackComplete;
	[SerializeField]
	private int maxShot = 5;
	private int curShotCount;

	private bool canAttack = true;
	#endregion CUSTOM FIELD
	#endregion FIELD

	#region PROPERTY

	public BossNextState PatternNext { get; private set; }

	#endregion PROPERTY

	#region OVERRIDE METHOD

	public override void Enter(StateMachine stateController)
	{
		if (!isInit)
		{
			target = GameController.Instance.Player.transform;
			animator = stateController.Owner.GetComponent<Enemy>().Animator;
			isInit = true;
		}

		InitAnimKey();

		isAttackComplete = false;
		canAttack = true;
	}

	public override void Execute(StateMachine stateController)
	{
		if (PatternNext != BossNextState.Null)
			return;

		// isAttackComplete makes this branch schedule the pattern choice once per visit; Exit
		// clears it.
		if (GetComponentInParent<Enemy>().ShotFired >= maxShot &&
			!isAttackComplete)
		{
			isAttackComplete = true;
			LeanTween.delayedCall(gameObject, 1.0f, () =>
			{
				UnregisterAnimKey();

				// Random.Range(1, 3) on ints returns 1 or 2, which is then cast to BossNextState.
				PatternNext = (BossNextState)UnityEngine.Random.Range(1, 3);
			});

			return;
		}

		if (InitAnimKey())
		{
			return;
		}

		Vector3 dir = target.position - stateController.Owner.transform.position;
		dir.y = 0;
		Quaternion rot = Quaternion.LookRotation(dir);
		stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, rot, Time.deltaTime * rotationSpeed);

		// The angle is checked against this component's transform.forward, not the owner's.
		if (Vector3.Angle(dir, transform.forward) < 5.0f &&
			PatternNext == BossNextState.Null &&
			canAttack)
		{
			canAttack = false;

			rot = Quaternion.LookRotation(dir);

			animator.SetTrigger("ShootAttack");
		}
	}
	public override void Exit(StateMachine stateController)
	{
		stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
		PatternNext = BossNextState.Null;
		isAttackComplete = false;
		UnregisterAnimKey();
	}

	#endregion OVERRIDE METHOD

	#region METHOD

	#region Animation
	/// <summary>
	/// Subscribes each handler only when the helper reports its event empty, so per-frame calls add
	/// no duplicates. It returns true only if all three still report empty.
	/// </summary>
	private bool InitAnimKey()
	{
		if (shootAnimationEvent.IsEmpty)
		{
			shootAnimationEvent.AnimationKeyed += OnShootAnimationKey;
		}
		if (shootAnimationEvent.IsCompleteEmpty)
		{
			shootAnimationEvent.CompleteAnimKeyed += OnCompleteShootAnimKey;
		}
		if (shootAnimationEvent.IsStartEmpty)
		{
			shootAnimationEvent.StartAnimKeyed += OnStartShootAnimKey;
		}

		return shootAnimationEvent.IsStartEmpty && shootAnimationEvent.IsCompleteEmpty && shootAnimationEvent.IsEmpty;
	}

	private bool UnregisterAnimKey()
	{
		if (!shootAnimationEvent.IsEmpty)
		{
			shootAnimationEvent.AnimationKeyed -= OnShootAnimationKey;
		}
		if (!shootAnimationEvent.IsCompleteEmpty)
		{
			shootAnimationEvent.CompleteAnimKeyed -= OnCompleteShootAnimKey;
		}
		if (!shootAnimationEvent.IsStartEmpty)
		{
			shootAnimationEvent.StartAnimKeyed -= OnStartShootAnimKey;
		}

		return !shootAnimationEvent.IsStartEmpty && !shootAnimationEvent.IsCompleteEmpty && !shootAnimationEvent.IsEmpty;
	}

	private void OnStartShootAnimKey()
	{
		GetComponentInParent<Enemy>().ShotFired++;
	}
	private void OnCompleteShootAnimKey()
	{
		canAttack = true;
	}
	private void OnShootAnimationKey()
	{
		// Re-read at release so the arc aims at the player's current position.
		target = GameController.Instance.Player.transform;

		GameObject bullet = Instantiate(projectilePrefab, shootingPoint.position,
			Quaternion.LookRotation(shootingPoint.up, shootingPoint.forward));
		bullet.layer = projectileLayer;
		bullet.GetComponent<Projectile>().Initialize(gameObject);
		var r = bullet.GetComponent<Rigidbody>();
		// HitTargetAtTime gets the spawn point, the player position, Physics.gravity and
		// atkDuration. The marker below receives the same point and duration plus the projectile's
		// radius.
		r.velocity = Projectile.HitTargetAtTime(bullet.transform.position, target.position, Physics.gravity, atkDuration);

		Singleton<MarkersManager>.Instance.SpawnMarker(target.position, bullet.GetComponent<Projectile>(), atkDuration, bullet.GetComponent<Projectile>().radius);
	}

	#endregion Animation

	#endregion METHOD
}
