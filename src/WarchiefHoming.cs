/*
 * Drives a boss attack state that turns the owner toward the player on the ground plane and fires
 * homing projectiles through animation events. Enter caches the player and animator and hooks
 * three handlers onto the shoot event helper. Execute turns the owner and sets the shoot trigger
 * once it is aligned; the start, release and complete keys then count the shot, spawn the
 * projectile and re-arm the trigger. When ShotFired on the parent Enemy reaches maxShot, a
 * one-second delay unhooks the handlers and picks PatternNext, and Exit clears the count and
 * flags.
 */
using UnityEngine;


public class WarchiefHoming : State
{
   
    /// <summary>
    /// Set after the first Enter, so the player transform and animator are looked up once per
    /// component.
    /// </summary>
    private bool isInit;
    private int curShotCount = 0;

    [Space(20), Header("References")]
    [SerializeField]
    private GameObject projectilePrefab;
    [SerializeField]
    private AnimationEventHelper shootAnimationEvent;
    [SerializeField]
    private Transform shootingPoint;

    [Header("Stats")]
    [SerializeField]
    private float projectileSpeed = 6.5f;
    [Space(20), Header("Layers and Tags")]
    [Layer]
    [SerializeField]
    private int projectileLayer;
    [SerializeField]
    private int maxShot = 5;

    [SerializeField]
    private float rotationSpeed = 5;


    private Transform target;

    private Animator animator;
    /// <summary>
    /// Cleared when the shoot trigger is set and restored only by the complete animation key, so
    /// one animation cycle sets the trigger at most once.
    /// </summary>
    private bool canAttack = true;
    private bool isAttackComplete = false;
    public BossNextState PatternNext { get; private set; }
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
        // Once a next pattern has been chosen, the state idles until the state machine leaves it.
        if (PatternNext != BossNextState.Null)
        {
            return;
        }
        // isAttackComplete stops the delayed call from being scheduled every frame while the count
        // stays at the cap; with maxShot 5, the fifth start key brings ShotFired to 5 and this
        // branch runs on the next frame.
        if (GetComponentInParent<Enemy>().ShotFired >= maxShot && !isAttackComplete)
        {
            isAttackComplete = true;
            LeanTween.delayedCall(gameObject, 1.0f, () =>
            {
                UnregisterAnimKey();
                // Random.Range with int arguments excludes the upper bound, so this cast receives
                // 1 or 2.
                PatternNext = (BossNextState)Random.Range(1, 3);
            });
            return;
        }

        // Re-adds any handler whose event reports empty; if all three events still report empty
        // afterwards, the frame is skipped instead of setting the trigger.
        if (InitAnimKey())
        {
            return;
        }

        Vector3 dir = target.position - stateController.Owner.transform.position;
        // Zeroing y keeps the turn to yaw only, so a height difference does not tilt the owner.
        dir.y = 0;

        Quaternion targetRotation = Quaternion.LookRotation(dir);
        stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);

        // The angle is measured against this component's own forward rather than the owner's; the
        // 5 degree window lets the Slerp get close enough without needing an exact match.
        float angle = Vector3.Angle(dir, transform.forward);
        if (angle < 5)
        {
            if (PatternNext == BossNextState.Null && canAttack)
            {
                canAttack = false;
                targetRotation = Quaternion.LookRotation(dir);
                animator.SetTrigger("ShootAttack");
            }
        }
    }

    public override void Exit(StateMachine stateController)
    {
        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
        PatternNext = BossNextState.Null;
        isAttackComplete = false;
        UnregisterAnimKey();
    }

    private bool InitAnimKey()
    {
        if (shootAnimationEvent.IsEmpty)
            shootAnimationEvent.AnimationKeyed += OnShootAnimationKey;
        if (shootAnimationEvent.IsCompleteEmpty)
            shootAnimationEvent.CompleteAnimKeyed += OnCompleteShootAnimKey;
        if (shootAnimationEvent.IsStartEmpty)
            shootAnimationEvent.StartAnimKeyed += OnStartShootAnimKey;
        return shootAnimationEvent.IsStartEmpty && shootAnimationEvent.IsCompleteEmpty && shootAnimationEvent.IsEmpty;
    }

    private bool UnregisterAnimKey()
    {
        if (!shootAnimationEvent.IsEmpty)
            shootAnimationEvent.AnimationKeyed -= OnShootAnimationKey;
        if (!shootAnimationEvent.IsCompleteEmpty)
            shootAnimationEvent.CompleteAnimKeyed -= OnCompleteShootAnimKey;
        if (!shootAnimationEvent.IsStartEmpty)
            shootAnimationEvent.StartAnimKeyed -= OnStartShootAnimKey;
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
        // The rotation points the projectile's forward along the shooting point's up axis.
        GameObject magicObj = Instantiate(projectilePrefab, shootingPoint.position, Quaternion.LookRotation(shootingPoint.up, shootingPoint.forward));
        magicObj.layer = projectileLayer;
        magicObj.GetComponent<MagicBall>().Speed = projectileSpeed;
        magicObj.GetComponent<MagicBall>().Target = target;
        magicObj.GetComponent<MagicBall>().Init();
        AudioMgr.Instance.PlaySFX(magicObj.GetComponent<MagicBall>().GetRandomSfxThrow);
        
    }
}
