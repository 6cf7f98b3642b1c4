/*
 * Runs a boss's aimed throw attack. Each frame Execute turns the owner toward the player, and once
 * it faces within 5 degrees it fires the "ThrowSpear" trigger every attackInterval seconds.
 * Animation keys from shootAnimationEvent do the rest: the prepare key plays a throw sound, the
 * start key counts a shot on the Enemy, the shoot key spawns a projectile timed to reach the
 * player after attackDuration, and the complete key re-arms canThrow. After maxShotCount shots the
 * state waits one second, unsubscribes and sets PatternNext. Enter does not clear PatternNext, so
 * Exit must run before the state is entered again.
 */
using System.Collections.Generic;
using UnityEngine;

public class GorillaAttack : State
{
    [Space(20)]
    [Header("References")]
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

    /// <summary>
    /// Player transform, cached on the first Enter and read again on every shoot key, so each throw
    /// aims at where the player is at that moment.
    /// </summary>
    private Transform target;
    private Queue<Projectile> projectiles = new Queue<Projectile>();

    private Animator animator;
    /// <summary>
    /// Set after the first Enter, so the player and animator lookups happen only once per
    /// component.
    /// </summary>
    private bool isInit;
    private float attackTimer;
    private List<Transform> targetPoints;
    /// <summary>
    /// Enter sets this true, so the first throw of an entry needs no earlier complete key.
    /// </summary>
    private bool canThrow;
    private bool hasMoved;
    private float rotationSpeed = 5f;

    [SerializeField] private Transform exclamationAnchor;
    [SerializeField]
    private GameObject exclamationMarker;
    
    /// <summary>
    /// Set true on Enter; nothing in this class sets it back to false.
    /// </summary>
    public bool HasDestination { get; private set; }
    /// <summary>
    /// Null while attacking, 1 or 2 once all shots are done, and Null again after Exit. Execute
    /// only triggers throws while it is Null.
    /// </summary>
    public BossNextState PatternNext { get; private set; }

    public override void Enter(StateMachine stateController)
    {
        if (!isInit)
        {
            target = GameController.Instance.Player.transform;
            animator = stateController.Owner.GetComponent<Enemy>().Animator;
            isInit = true;
        }
        
        HasDestination = true;
        canThrow = true;
        // The shot count lives on the Enemy and is shared with OnStartShootAnimKey and
        // SetAnimSpeed, so it restarts at zero on each entry.
        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
        InitAnimKey();
        isAttackComplete = false;
        
    }
    
    private bool isAttackComplete;

    public override void Execute(StateMachine stateController)
    {
        // Runs once per entry, because isAttackComplete blocks repeats while the one-second delay
        // is pending. Example: with maxShotCount 5, the fifth start key makes ShotFired 5, and
        // from then on this branch returns every frame.
        if (stateController.Owner.GetComponent<Enemy>().ShotFired >= maxShotCount && !isAttackComplete)
        {
            isAttackComplete = true;
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                UnregisterAnimKey();
                // The int overload of Random.Range excludes its upper bound, so the cast yields
                // BossNextState value 1 or 2.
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

        SetAnimSpeed();
        
        var dir = target.position - stateController.Owner.transform.position;
        // Height is dropped so the owner only turns around the vertical axis.
        dir.y = 0f;

        var targetRotation = Quaternion.LookRotation(dir);
        // Slerp by deltaTime times rotationSpeed closes a share of the remaining angle each frame,
        // so the turn slows as it nears the player's direction.
        stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);

        // Compares against this component's own transform.forward rather than the owner's.
        var angleToFacing = Vector3.Angle(dir, transform.forward);
        if (angleToFacing < 5f)
        {
            // The timer only advances while the owner faces the player, so time spent turning does
            // not count toward attackInterval.
            attackTimer += Time.deltaTime;
            // canThrow holds the next throw until the previous throw animation has completed.
            if (attackTimer > attackInterval && canThrow && PatternNext == BossNextState.Null &&
                stateController.Owner.GetComponent<Enemy>().ShotFired < maxShotCount)
            {
                attackTimer = 0f;
                canThrow = false;
                
                targetRotation = Quaternion.LookRotation(dir);
                // Snaps away the last few degrees so the throw leaves pointing straight at the
                // player.
                stateController.Owner.transform.rotation = targetRotation;
                // The trigger fires half a second after this check. canThrow is already false, so
                // no second throw can start in the meantime.
                LeanTween.delayedCall(.5f, () =>
                {
                    animator.SetTrigger("ThrowSpear");
                });
            }
        }
    }

    /// <summary>
    /// Plays the "Shoot" state on layer 0 at attackAnimSpeed while shots remain, and at speed 1
    /// otherwise, so the speed goes back to normal for the last shot's remainder.
    /// </summary>
    private void SetAnimSpeed()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Shoot") && 
            GetComponentInParent<Enemy>().ShotFired < maxShotCount)
        {
            animator.speed = attackAnimSpeed;
        }
        else
        {
            animator.speed = 1f;
        }
    }

    public override void Exit(StateMachine stateController)
    {
        // Clears everything Execute checks, so the next Enter starts with zero shots, no pending
        // result and no animation subscriptions.
        attackTimer = 0f;
        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
        PatternNext = BossNextState.Null;
        isAttackComplete = false;
        UnregisterAnimKey();
    }

    /// <summary>
    /// Runs on the shoot animation key. The spawn rotation points the projectile's forward along
    /// throwingPoint.up. Projectile.HitTargetAtTime sets the velocity from the start point, the
    /// player's position, gravity and attackDuration. The ground marker gets the same duration and
    /// the projectile's radius, so it matches the flight.
    /// </summary>
    private void OnShootAnimationKey()
    {
        target = GameController.Instance.Player.transform;
        
        var projectileInstance = Instantiate(projectilePrefab, throwingPoint.position,
            Quaternion.LookRotation(throwingPoint.up, throwingPoint.forward));
            
        projectileInstance.layer = projectileLayer;
        projectileInstance.GetComponent<Projectile>().Initialize(gameObject);
        projectileInstance.GetComponent<Rigidbody>().velocity = Projectile.HitTargetAtTime(projectileInstance.transform.position, target.position, Physics.gravity, attackDuration);
        MarkersManager.Instance.SpawnMarker(target.position, projectileInstance.GetComponent<Projectile>(), attackDuration, projectileInstance.GetComponent<Projectile>().radius);
    }

    #region Register anim key

    /// <summary>
    /// Subscribes each handler only when the helper reports that event empty, so repeated calls
    /// from Enter and from every Execute frame add no duplicates. Returns true only if all four
    /// events still report empty afterwards.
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
    /// The reverse of InitAnimKey: removes each handler whose event is not empty. No caller here
    /// uses the return value.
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

    private void OnStartShootAnimKey()
    {
        // Runs on the start key of the throw animation; Execute compares this count with
        // maxShotCount.
        GetComponentInParent<Enemy>().ShotFired++;
    }

    private void OnCompleteShootAnimKey()
    {
        canThrow = true;
    }

    #endregion
    
    /// <summary>
    /// Spawns the exclamation marker at its anchor. The sprite's Y scale snaps to 0, springs to
    /// 0.15 over 0.5 seconds, then 0.8 seconds later fades out almost at once, and the sprite
    /// object is destroyed when the fade completes.
    /// </summary>
    public void ShowMarker()
    {
        var marker = Instantiate(exclamationMarker, exclamationAnchor.position, Quaternion.identity);
        var sprite = marker.GetComponentInChildren<SpriteRenderer>().gameObject;

        LeanTween.scaleY(sprite, 0f, 0);
        LeanTween.scaleY(sprite, 0.15f, 0.5f).setEase(LeanTweenType.easeInOutElastic);
        LeanTween.alpha(sprite, 0, 0.0001f).setDelay(0.8f).setDestroyOnComplete(true);
    }
    private void OnPrepareShoot()
    {
        // The clips come from the prefab asset's Projectile, not from a spawned projectile.
        // Random.Range(0, Length) picks an index from 0 to Length-1, so at least one clip is
        // required.
        var clips = projectilePrefab.GetComponent<Projectile>().GetSfxThrow;
        DebugMode.LogAI($"sfx Throw{clips.Length}");
        Singleton<AudioMgr>.Instance.PlaySFX(clips[Random.Range(0, clips.Length)]);

    }
}
