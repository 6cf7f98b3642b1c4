/*
 * Drives a boss that fires a volley of bubbles at the player. Execute turns the owner toward the
 * player and sets the ShootAttack trigger when it faces within 5 degrees and the previous shot has
 * completed. The animation keys then play a throw sound, raise the owner Enemy's ShotFired, spawn
 * a bubble aimed at the player and allow the next shot. Once ShotFired reaches maxShot, a
 * one-second delayed call unsubscribes the handlers and picks PatternNext, after which Execute
 * does nothing until Exit resets the count and cancels pending calls.
 */
using UnityEngine;

/// <summary>
/// Boss state for shooting bubble projectiles towards the player's position.
/// Enables looking towards the player's path using rotational force. 
/// </summary>
public class ToadAttack : State
{
    #region FIELD

    #region HEADER: STATS

    [Header("Stats")]
    [SerializeField]
    private float projectileSpeed = 5.0f;

    [SerializeField]
    private float projectileScale = 0.1f;

    /// <summary>
    /// Cleared when ShootAttack is triggered and set again by the complete key, so only one shot
    /// animation runs at a time.
    /// </summary>
    private bool canAttack = true;

    [SerializeField]
    private int maxShot = 5;

    [SerializeField]
    private float rotationSpeed = 5.0f;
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

    /// <summary>
    /// Guards the end-of-volley branch so the delayed pattern choice is scheduled once per volley.
    /// </summary>
    private bool isAttackComplete;

    private int curShotCount;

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
		// A non-Null PatternNext means the volley is over; the state just waits to be left.
		if (PatternNext != BossNextState.Null)
			return;

        // For example, with maxShot 5 the fifth start key raises ShotFired to 5, and the next
        // frame schedules the choice. During the one-second wait, isAttackComplete blocks
        // rescheduling and the ShotFired < maxShot test blocks further shots.
        if (GetComponentInParent<Enemy>().ShotFired >= maxShot &&
            !isAttackComplete)
        {
            isAttackComplete = true;
            LeanTween.delayedCall(gameObject, 1.0f, () =>
            {

                UnregisterAnimKey();

                // Range(0, 100) >= 50 covers 50 of 100 values. That half chance yields the enum
                // value 1 or 2, since the int Range excludes 3; otherwise the choice is
                // InstantAttack.
                if (UnityEngine.Random.Range(0, 100) >= 50)
                    PatternNext = (BossNextState)UnityEngine.Random.Range(1, 3);
                else
                    PatternNext = BossNextState.InstantAttack;
            });
			return;
        }

        if (InitAnimKey())
        {
            return;
        }

        if (PatternNext == BossNextState.InstantAttack)
            return;

        Vector3 dir = target.position - stateController.Owner.transform.position;
        dir.y = 0;
        Quaternion rot = Quaternion.LookRotation(dir);
        stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, rot, Time.deltaTime * rotationSpeed);

        // The angle is checked against this component's transform.forward, not the owner's.
        if (Vector3.Angle(dir, transform.forward) < 5.0f &&
            PatternNext == BossNextState.Null &&
            canAttack &&
            GetComponentInParent<Enemy>().ShotFired < maxShot)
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
        // A pattern choice still pending is dropped with the keys, so neither outlives this state.
        LeanTween.cancel(gameObject);
        UnregisterAnimKey();
    }

    #endregion OVERRIDE METHOD

    #region METHOD

    #region Animation
    private void OnShootAnimationKey()
    {
        target = GameController.Instance.Player.transform;

        // The aim point keeps the player's x and z but this object's height, so the bubble travels
        // level.
        Vector3 shootingTarget = new Vector3(target.position.x,
            transform.position.y,
            target.position.z);

        Vector3 shootingDirection = shootingTarget - transform.position;

        GameObject bullet = Instantiate(projectilePrefab, shootingPoint.position,
            Quaternion.LookRotation(shootingDirection));
        bullet.layer = projectileLayer;

		// This sound comes from the spawned projectile's GetRandomSfxThrow and plays in addition
		// to the clip that OnPrepareShoot plays.
		Singleton<AudioMgr>.Instance.PlaySFX(bullet.GetComponent<Projectile>().GetRandomSfxThrow);

		// Speed and ScaleIncrement are applied only when the prefab carries a Bubble component.
		if (bullet.GetComponent<Bubble>())
        {
            bullet.GetComponent<Bubble>().Speed = projectileSpeed;
            bullet.GetComponent<Bubble>().ScaleIncrement = projectileScale;
        }
    }
    /// <summary>
    /// Subscribes each of the four handlers only when the helper reports that event empty, so
    /// per-frame calls add no duplicates. It returns true only if all four still report empty,
    /// which makes Execute skip the frame.
    /// </summary>
    private bool InitAnimKey()
    {
		if(shootAnimationEvent.IsPrepareShootEmpty)
		{
			shootAnimationEvent.PrepareShootKeyed += OnPrepareShoot;
		}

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

        return shootAnimationEvent.IsStartEmpty && shootAnimationEvent.IsCompleteEmpty && shootAnimationEvent.IsEmpty && shootAnimationEvent.IsPrepareShootEmpty;
    }

    private bool UnregisterAnimKey()
    {
		if(!shootAnimationEvent.IsPrepareShootEmpty)
		{
			shootAnimationEvent.PrepareShootKeyed -= OnPrepareShoot;
		}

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

        return !shootAnimationEvent.IsStartEmpty && !shootAnimationEvent.IsCompleteEmpty && !shootAnimationEvent.IsEmpty && !shootAnimationEvent.IsPrepareShootEmpty;
    }
    private void OnStartShootAnimKey()
    {
        GetComponentInParent<Enemy>().ShotFired++;
    }
    private void OnCompleteShootAnimKey()
    {
        canAttack = true;
    }
	private void OnPrepareShoot()
	{
		DebugMode.LogAI("Shoot Bubble");
		// The clip list is read from the prefab, not from a spawned instance.
		var clips = projectilePrefab.GetComponent<Projectile>().GetSfxThrow;
		DebugMode.LogAI("sfx Throw"+clips.Length);
		// Random.Range(0, n) gives an index from 0 to n-1, so the list needs at least one clip.
		Singleton<AudioMgr>.Instance.PlaySFX(clips[Random.Range(0, clips.Length)]);
	}

	#endregion Animation

	#endregion METHOD
}
