/*
 * Runs a boss sweep attack that sprays bubbles. While the previous sweep has completed and fewer
 * than maxShot bubbles have been fired, Execute turns the owner toward the player, picks a random
 * sweep side and triggers SweepAttack. Each shoot key of the animation raises the owner Enemy's
 * ShotFired and launches a bubble along shootingPoint's flattened forward; the complete key marks
 * the sweep finished. When the count has reached maxShot and a sweep has completed, a half-second
 * delayed call picks PatternNext, and InstantAttack is only possible at Hard difficulty or above.
 */
using UnityEngine;

/// <summary>
/// Boss state for sweeping bubble projectiles across the player's side.
/// Enables looking towards the player's path using rotational force. 
/// </summary>
public class ToadSweep : State
{
    #region FIELD

    #region HEADER: STATS

    [Header("SFX")]
    [SerializeField]
    private AudioClip m_sfx_sweep;

    [Header("Stats")]
    [SerializeField]
    private float projectileSpeed = 5.0f;

    [SerializeField]
    private float projectileScale = 0.1f;

    [SerializeField]
    private int maxShot = 4;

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
    /// Set by the complete key and cleared when a sweep starts or the end branch runs, so the
    /// pattern choice waits for a finished sweep.
    /// </summary>
    private bool isAttackComplete;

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

        // For example, with maxShot 4, once shoot keys have raised ShotFired to 4 and the sweep's
        // complete key has fired, the next frame schedules the choice. Clearing isAttackComplete
        // stops it from being scheduled again, and ShotFired < maxShot stops new sweeps during the
        // wait.
        if (GetComponentInParent<Enemy>().ShotFired >= maxShot &&
            isAttackComplete)
        {
            isAttackComplete = false;
            LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                // Range(0, 100) <= 50 covers 51 of 100 values. With difficulty at least Hard that
                // chance gives InstantAttack; otherwise the choice is the enum value 1 or 2.
                if (UnityEngine.Random.Range(0, 100) <= 50 && Singleton<EnemySpawner>.Instance.CurrentDifficulty >= GameDifficulty.Hard)
                    PatternNext = BossNextState.InstantAttack;
                else
                    PatternNext = (BossNextState)UnityEngine.Random.Range(1, 3);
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

        
        // A sweep starts once the last one has completed, while bubbles are still short of maxShot.
        if (PatternNext == BossNextState.Null && canAttack && GetComponentInParent<Enemy>().ShotFired < maxShot)
        {
            stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, rot, Time.deltaTime * rotationSpeed);
            canAttack = false;
            isAttackComplete = false;

            rot = Quaternion.LookRotation(dir);

            // Range(0, 100) > 50 covers 49 of 100 values, so IsSweepRight is true slightly less
            // often than false.
            bool isSweepRight = UnityEngine.Random.Range(0, 100) > 50 ? true : false;
            animator.SetBool("IsSweepRight", isSweepRight);

            animator.SetTrigger("SweepAttack");
        }
    }
    public override void Exit(StateMachine stateController)
    {
		// Zeroes the shared ShotFired count so a later attack state starts counting from zero.
		stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
        PatternNext = BossNextState.Null;
        isAttackComplete = false;
		canAttack = true;
		UnregisterAnimKey();
	}

    #endregion OVERRIDE METHOD

    #region METHOD

    #region Animation
    private void OnShootAnimationKey()
    {
        // Bubbles are counted here at each shoot key; the start key handler does nothing.
        GetComponentInParent<Enemy>().ShotFired++;

        // The two position terms cancel, leaving shootingPoint.forward. Its y is zeroed so bubbles
        // fly level in whatever direction shootingPoint faces at that key.
        Vector3 shootingDirection = shootingPoint.transform.position + shootingPoint.forward -
            shootingPoint.transform.position;

        shootingDirection.y = 0;

        GameObject bullet = Instantiate(projectilePrefab, shootingPoint.position,
            Quaternion.LookRotation(shootingDirection));
        bullet.layer = projectileLayer;
        
		if (bullet.GetComponent<Bubble>())
        {
            bullet.GetComponent<Bubble>().Speed = projectileSpeed;
            bullet.GetComponent<Bubble>().ScaleIncrement = projectileScale;
        }
    }
    /// <summary>
    /// Adds each of the four handlers only when the helper reports that event empty. It returns
    /// true only if all four still report empty, which skips the frame in Execute.
    /// </summary>
    private bool InitAnimKey()
    {
		if (shootAnimationEvent.IsPrepareShootEmpty)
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
		if (!shootAnimationEvent.IsPrepareShootEmpty)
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

    }
    private void OnCompleteShootAnimKey()
    {
        // Allows the next sweep and flags completion for the end-of-attack check in Execute.
        isAttackComplete = true;
        canAttack = true;
    }
	private void OnPrepareShoot()
	{
		Singleton<AudioMgr>.Instance.PlaySFX(m_sfx_sweep);
	}

	#endregion Animation

	#endregion METHOD
}
