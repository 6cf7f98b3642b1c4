/*
 * Runs a boss throwing attack as a State. Enter caches the player and the owner's Animator and
 * subscribes three animation-key handlers. Execute turns the owner toward the player and, once it
 * has stayed aligned long enough, sets the throw trigger after a delay. The animation then drives
 * the rest: the start key raises the owner Enemy's ShotFired, the release key spawns a projectile
 * on a timed arc toward the player together with a ground marker, and the complete key, one second
 * later, unsubscribes the handlers and sets PatternNext to Jump. Exit clears the timer, the
 * counter and PatternNext, and unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss state for shooting projectiles towards the player's position.
/// Enables multi-phased attack logic using the temporal shooting utility
/// of the Projectile class logic. Also spawns an attack marker at the
/// target position to warn the player before the projectile lands.
/// </summary>
public class ShootBoss : State
{
    #region FIELD

    #region HEADER: STATS

    [Header("Stats")]
    [SerializeField]
    private float projectileSpeed = 5.0f;

    /// <summary>
    /// Compared with ShotFired in SetAnimSpeed: with the value 1, attackAnimSpeed applies only
    /// until the first start key raises ShotFired from 0 to 1.
    /// </summary>
    private int maxShotCount = 1;

    private int maxProjectile = 1;

    [SerializeField]
    private float attackInterval = 1.0f;

    /// <summary>
    /// Flight time handed to Projectile.HitTargetAtTime; the same value goes to the marker spawner,
    /// keeping projectile and marker on one timing.
    /// </summary>
    [SerializeField]
    private float attackDuration = 0.5f;

    [SerializeField]
    private float attackAnimSpeed = 1.0f;

    #endregion HEADER: STATS

    #region SPACE & HEADER: REFERENCE

    [Space(20)]
    [Header("References")]
    [SerializeField]
    private GameObject projectilePrefab;

    [SerializeField]
    private AnimationEventHelper shootAnimationEvent;

    [SerializeField]
    private Transform throwingPoint;

    #endregion SPACE & HEADER: REFERENCE

    #region SPACE & HEADER: LAYERS & TAGS

    [Space(20)]
    [Header("Layers and Tags")]
    [Layer]
    [SerializeField]
    private int projectileLayer;

    #endregion SPACE & HEADER: LAYERS & TAGS

    #region CUSTOM FIELD

    private Queue<Projectile> projectiles = new Queue<Projectile>();

    private Transform target;

    private Animator animator;

    /// <summary>
    /// Set on the first Enter, so the player transform and Animator are not looked up again on
    /// later entries.
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// Accumulates only on frames where the boss faces the player within 5 degrees; it is cleared
    /// after a throw and on Exit.
    /// </summary>
    private float attackTimer;

    private float rotationSpeed = 5.0f;

    private List<Transform> targetPoints;

	private bool canThrow = false;
    private bool hasMoved = false;

    [SerializeField]
    private Transform exclamationAnchor;

    [SerializeField]
    private GameObject exclamationMarker;

    private bool isAttackComplete = false;

    #endregion CUSTOM FIELD
    #endregion FIELD

    #region PROPERTY

    public bool HasDestination { get; private set; }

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

        HasDestination = true;
        canThrow = true;
        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
        isAttackComplete = false;

        DebugMode.LogAI("Shoot Boss State");
    }

    public override void Execute(StateMachine stateController)
    {
        // InitAnimKey subscribes each handler whose event the helper reports empty, so calling it
        // every frame adds no duplicates. It returns true only when all three events still report
        // empty, and in that case the frame is skipped.
        if (InitAnimKey())
        {
            return;
        }

        SetAnimSpeed();


        // The direction is flattened so the boss only yaws. Slerp covers Time.deltaTime *
        // rotationSpeed of the remaining turn each frame, e.g. about 0.083 at 60 fps with speed 5,
        // which gives an eased approach.
        Vector3 dir = target.position - stateController.Owner.transform.position;
        dir.y = 0;
        Quaternion rot = Quaternion.LookRotation(dir);
        stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, rot, Time.deltaTime * rotationSpeed);

        // The angle is measured against this component's transform.forward, not the owner's.
        if ((Vector3.Angle(dir, transform.forward) < 5.0f))
        {
            attackTimer += Time.deltaTime;

            // canThrow lets one throw be queued per entry; Enter sets it again.
            if (attackTimer > attackInterval && canThrow)
            {
                attackTimer = 0;

                canThrow = false;

                // Snaps the owner to the exact facing, dropping whatever is left of the gradual
                // turn.
                rot = Quaternion.LookRotation(dir);
                stateController.Owner.transform.rotation = rot;

                // The ThrowSpear trigger is set one second after the throw is queued.
                LeanTween.delayedCall(1.0f, () =>
                {
                    DebugMode.LogAI("Shoot3");
                    animator.SetTrigger("ThrowSpear");
                });
            }
        }
    }

    public override void Exit(StateMachine stateController)
    {
        attackTimer = 0;
        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
        PatternNext = BossNextState.Null;
        isAttackComplete = false;
        UnregisterAnimKey();
    }

    #endregion OVERRIDE METHOD

    #region METHOD

    #region Animation
    private void OnShootAnimationKey()
	{
        DebugMode.LogAI("shootBoss AnimKey");

        // Re-read at release time, so the arc aims at where the player is at that moment rather
        // than when the throw was queued.
        target = GameController.Instance.Player.transform;

        // Oriented so the projectile's forward axis is throwingPoint's up axis.
        GameObject bullet = Instantiate(projectilePrefab, throwingPoint.position,
            Quaternion.LookRotation(throwingPoint.up, throwingPoint.forward));
        bullet.layer = projectileLayer;
        

        bullet.GetComponent<Projectile>().Initialize(gameObject);
        var r = bullet.GetComponent<Rigidbody>();
        // Projectile.HitTargetAtTime gets the spawn point, the player's current position,
        // Physics.gravity and attackDuration, and its result becomes the starting velocity.
        r.velocity = Projectile.HitTargetAtTime(bullet.transform.position, target.position, Physics.gravity, attackDuration);

		// The marker receives the landing point, the projectile, the same duration and the
		// projectile's radius.
		Singleton<MarkersManager>.Instance.SpawnMarker(target.position, bullet.GetComponent<Projectile>(), attackDuration, bullet.GetComponent<Projectile>().radius);
	}

    private bool InitAnimKey()
    {
        if (shootAnimationEvent.IsEmpty)
        {
            DebugMode.LogUI("Register");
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
        DebugMode.LogAI("Start");
        // ShotFired lives on the parent Enemy and is zeroed in Enter and Exit; SetAnimSpeed reads
        // it.
        GetComponentInParent<Enemy>().ShotFired++;
    }
    private void OnCompleteShootAnimKey()
    {
        DebugMode.LogAI("End");

        // After a one-second pause tied to this gameObject, the handlers are removed and
        // PatternNext becomes Jump, the value this state exposes once it is done.
        LeanTween.delayedCall(gameObject, 1.0f, () =>
        {
            UnregisterAnimKey();
            PatternNext = BossNextState.Jump;
        });
    }
    #endregion Animation
    private void SetAnimSpeed()
    {
        // The Shoot animation plays at attackAnimSpeed only before the first start key. From then
        // on, or in any other animator state, the speed is back to 1.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Shoot") &&
            GetComponentInParent<Enemy>().ShotFired < maxShotCount)
        {
            animator.speed = attackAnimSpeed;
        }
        else
        {
            animator.speed = 1.0f;
        }
    }

    /// <summary>
    /// Pops an exclamation icon at exclamationAnchor. It is set to zero height at once, grows to
    /// 0.15 over 0.5 s with an elastic ease, and after 0.8 s fades out almost instantly; the icon
    /// object is destroyed when the fade completes.
    /// </summary>
    public void ShowMarker()
    {
        GameObject shotMarker = Instantiate(exclamationMarker, exclamationAnchor.position, Quaternion.identity);
        GameObject exclIcon = shotMarker.GetComponentInChildren<SpriteRenderer>().gameObject;
        LeanTween.scaleY(exclIcon, 0.0f, 0.0f);
        LeanTween.scaleY(exclIcon, 0.15f, 0.5f).setEase(LeanTweenType.easeInOutElastic);
        LeanTween.alpha(exclIcon, 0.0f, 0.0001f).setDelay(0.8f).setDestroyOnComplete(true);

    }

    #endregion
}
