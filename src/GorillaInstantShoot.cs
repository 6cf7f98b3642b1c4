/*
 * Runs a boss's throw attack that triggers in the same frame the owner first faces the player,
 * with every shot using the LastShot flight time. Execute turns toward the player and fires
 * "ThrowSpear" once the owner faces within 5 degrees, attackInterval has passed and canThrow
 * allows. Animation keys play the throw sound, count shots on the Enemy, spawn projectiles and
 * re-arm canThrow. After maxShotCount shots, a random one-to-two-second delay unsubscribes the
 * keys and picks PatternNext. Enter resets the shot count and PatternNext, and Exit clears them
 * again and restores the animator speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class GorillaInstantShoot : State
{
    [Space(20)]
    [Header("References")]
    [SerializeField]
    private GameObject projectilePatternPrefab;

    [SerializeField]
    private GameObject projectilePrefab;

    [SerializeField]
    private AnimationEventHelper shootAnimationEvent;

    [SerializeField]
    private Transform throwingPoint;

    [Space(20)]
    [Header("Layers and Tags")]
    [Layer][SerializeField]
    private int projectileLayer;

    [Header("Stats")]
    [SerializeField]
    private float projectileSpeed = 5f;

    [SerializeField]
    private int maxShotCount = 5;

    [SerializeField]
    private int maxProjectile = 5;

    [SerializeField]
    private float attackInterval = 1f;

    [SerializeField]
    private float attackDuration = 0.5f;
    
    [SerializeField]
    private float attackAnimSpeed = 1f;

    [Header("LastShot")]
    [SerializeField]
    private float lastAttackDuration = 0.5f;
    
    [SerializeField]
    private float lastProjectileSpeed = 5f;
    
    [SerializeField]
    private float lastAttackAnimSpeed = 1f;
    
    /// <summary>
    /// Working copies filled from the LastShot fields on each shoot key; the duration sets both the
    /// flight time and the marker time.
    /// </summary>
    private float tempAttackDuration = 0.5f;

    private float tempProjectileSpeed = 5f;

    /// <summary>
    /// Player transform, cached on the first Enter and read again on each shoot key.
    /// </summary>
    private Transform target;
    private Queue<Projectile> projectiles = new Queue<Projectile>();
    private Queue<Projectile> patternProjectiles = new Queue<Projectile>();

    private Animator animator;
    private bool isInit;
    private float attackTimer;
    private List<Transform> targetPoints;
    private int targetIndex;
    private bool canThrow;
    private bool hasMoved;
    private float rotationSpeed = 5f;

    [SerializeField] private Transform exclamationAnchor;
    [SerializeField]
    private GameObject exclamationMarker;
    
    public BossNextState PatternNext { get; private set; }

    public override void Enter(StateMachine stateController)
    {
        DebugMode.LogAI("InstantShoot");
        // Set after the first Enter, so the player and animator lookups run once per component.
        if (!isInit)
        {
            target = GameController.Instance.Player.transform;
            animator = stateController.Owner.GetComponent<Enemy>().Animator;
            isInit = true;
        }
        
        canThrow = true;
        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
        isAttackComplete = false;
        // Also cleared here, because Execute only throws and only finishes while PatternNext is
        // Null.
        PatternNext = BossNextState.Null;

        InitAnimKey();
    }
    
    private bool isAttackComplete;

    public override void Execute(StateMachine stateController)
    {
        // The PatternNext check stops this from running again once a result is set, and
        // isAttackComplete covers the time while the delay is pending.
        if (stateController.Owner.GetComponent<Enemy>().ShotFired >= maxShotCount && !isAttackComplete &&
            PatternNext == BossNextState.Null)
        {
            isAttackComplete = true;
            // The float overload can return any delay from 1 to 2 seconds. The call is tied to
            // this gameObject, so cancelling tweens on it also drops the call.
            LeanTween.delayedCall(gameObject, Random.Range(1f, 2f), () =>
            {
                UnregisterAnimKey();
                // The int overload excludes 3, so the cast yields value 1 or 2.
                PatternNext = (BossNextState)Random.Range(1, 3);
            });
            return;
        }
        
        // Skips the frame when InitAnimKey reports that every event is still empty after
        // subscribing.
        if (InitAnimKey())
        {
            return;
        }

        var dir = target.position - stateController.Owner.transform.position;
        // Height is dropped so the owner only turns around the vertical axis.
        dir.y = 0f;

        var targetRotation = Quaternion.LookRotation(dir);
        stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);

        // Compares against this component's own transform.forward rather than the owner's.
        var angleToFacing = Vector3.Angle(dir, transform.forward);
        if (angleToFacing < 5f)
        {
            // Advances only while the owner faces the player, so time spent turning does not count
            // toward attackInterval.
            attackTimer += Time.deltaTime;
            if (attackTimer > attackInterval && PatternNext == BossNextState.Null && canThrow &&
                stateController.Owner.GetComponent<Enemy>().ShotFired < maxShotCount)
            {
                attackTimer = 0f;
                canThrow = false;

                targetRotation = Quaternion.LookRotation(dir);
                // Snaps away the last few degrees so the throw leaves pointing straight at the
                // player.
                stateController.Owner.transform.rotation = targetRotation;
                
                // The trigger is set in this same frame, with no delay.
                animator.SetTrigger("ThrowSpear");
            }
        }
    }

    public override void Exit(StateMachine stateController)
    {
        isAttackComplete = false;
        attackTimer = 0f;
        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
        // Returns the animator to normal speed in case a shoot animation left it changed.
        animator.speed = 1f;
        PatternNext = BossNextState.Null;
        
        // Removes the shoot handler first; UnregisterAnimKey then removes the others, skipping any
        // event the helper already reports empty.
        shootAnimationEvent.AnimationKeyed -= OnShootAnimationKey;
        UnregisterAnimKey();
    }

    /// <summary>
    /// The prefab ends up as projectilePrefab after the second assignment; projectilePatternPrefab
    /// is only used for its throw sounds. The flight time and marker time come from
    /// lastAttackDuration through tempAttackDuration, so attackDuration does not affect this path.
    /// </summary>
    private void OnShootAnimationKey()
    {
        GameObject prefab = null;
        prefab = projectilePatternPrefab;
        
        target = GameController.Instance.Player.transform;
        tempAttackDuration = lastAttackDuration;
        tempProjectileSpeed = lastProjectileSpeed;

        prefab = projectilePrefab;
        
        // The spawn rotation points the projectile's forward along throwingPoint.up, with
        // throwingPoint.forward as its up.
        var projectileInstance = Instantiate(prefab, throwingPoint.position,
            Quaternion.LookRotation(throwingPoint.up, throwingPoint.forward));

        projectileInstance.layer = projectileLayer;
        projectileInstance.GetComponent<Projectile>().Initialize(gameObject);
        // Projectile.HitTargetAtTime sets the velocity from the start point, the player's
        // position, gravity and the flight time.
        projectileInstance.GetComponent<Rigidbody>().velocity = Projectile.HitTargetAtTime(projectileInstance.transform.position, target.position, Physics.gravity, tempAttackDuration);
        MarkersManager.Instance.SpawnMarker(target.position, projectileInstance.GetComponent<Projectile>(), tempAttackDuration, projectileInstance.GetComponent<Projectile>().radius);
    }
    
    #region Register anim key

    /// <summary>
    /// Adds each handler only when the helper reports its event empty, so calls from Enter and
    /// every Execute frame add no duplicates. Returns true only if all four events still report
    /// empty.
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

    /// <summary>
    /// Removes each handler whose event is not empty. No caller here uses the return value.
    /// </summary>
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

    /// <summary>
    /// Runs on the throw animation's start key; Execute compares this count with maxShotCount.
    /// </summary>
    private void OnStartShootAnimKey()
    {
        GetComponentInParent<Enemy>().ShotFired++;
    }

    private void OnCompleteShootAnimKey()
    {
        canThrow = true;
    }

    #endregion
    /// <summary>
    /// The sprite's Y scale snaps to 0 and springs to 0.15 over 0.5 seconds. After 0.8 seconds the
    /// completion callback destroys the whole spawned marker, not only its sprite child.
    /// </summary>
    public void ShowMarker()
    {
        var effect = Instantiate(exclamationMarker, exclamationAnchor.position, Quaternion.identity);
        var sprite = effect.GetComponentInChildren<SpriteRenderer>().gameObject;

        LeanTween.scaleY(sprite, 0f, 0);
        LeanTween.scaleY(sprite, 0.15f, 0.5f).setEase(LeanTweenType.easeInOutElastic);
        LeanTween.alpha(sprite, 0, 0.0001f).setDelay(0.8f).setOnComplete(() =>
        {
            Destroy(effect);
        });
    }
    /// <summary>
    /// The clips come from projectilePatternPrefab's Projectile. The random index runs from 0 to
    /// Length-1, so at least one clip is required.
    /// </summary>
    private void OnPrepareShoot()
    {
        var clips = projectilePatternPrefab.GetComponent<Projectile>().GetSfxThrow;
        DebugMode.Log($"sfx Throw{clips.Length}");                
        Singleton<AudioMgr>.Instance.PlaySFX(clips[Random.Range(0, clips.Length)]);
    }
}
