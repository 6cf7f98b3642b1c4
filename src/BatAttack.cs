/*
 * Runs a ranged boss attack. Each frame it turns the owner toward the player on the horizontal
 * plane, and once it faces within 5 degrees it sets the ShootAttack animation trigger. Animation
 * events on shootAnimationEvent do the rest: the start key counts a shot on the Enemy's ShotFired,
 * the shoot key spawns a projectile, and the complete key re-arms canAttack, so each animation
 * carries one shot. After maxShot shots, a one-second delayed call unhooks the events and picks
 * PatternNext, which the owner's transitions read to leave the state. Exit resets the shot count
 * and PatternNext.
 */
using UnityEngine;
public class BatAttack : State
{
    [Space(20)]
    [Header("References")]
    [SerializeField]
    private GameObject projectilePrefab;
    [SerializeField]
    private AnimationEventHelper shootAnimationEvent;
    [SerializeField]
    private Transform shootingPoint;
    [Space(20)]

    [Header("Layers and Tags")]
    [Layer]
    [SerializeField]
    private int projectileLayer;

    [Header("Stats")]
    [SerializeField]
    private float projectileSpeed = 6f;
    [SerializeField]
    private int maxShot = 5;
    [SerializeField]
    private float rotationSpeed = 5f;
    /// <summary>
    /// Set after the first Enter, so the player transform and the Animator are looked up only once;
    /// the shoot key still reads the player again for every shot.
    /// </summary>
    private bool isInit;

    private Transform target;
    private Animator animator;

    private int curShotCount;
    private bool isAttackComplete;
    /// <summary>
    /// Cleared when a shot is triggered and set again only by the complete animation key, so a new
    /// trigger waits for the previous animation to end.
    /// </summary>
    private bool canAttack = true;

    public BossNextState PatternNext { get; private set; }

    public override void Enter(StateMachine stateController)
    {
        if (!isInit)
        {
            target = Singleton<GameController>.Instance.Player.transform;
            animator = stateController.Owner.GetComponent<Enemy>().Animator;
            isInit = true;
        }

        InitAnimKey();
        isAttackComplete = false;

        canAttack = true;
        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
    }

    public override void Execute(StateMachine stateController)
    {
        // Once a next pattern has been chosen, the state does nothing until the owner's
        // transitions move it out; Exit sets PatternNext back to Null.
        if (PatternNext != BossNextState.Null) return;

        // isAttackComplete stops the delayed call from being scheduled again on the frames before
        // it fires.
        if (GetComponentInParent<Enemy>().ShotFired >= maxShot && !isAttackComplete)
        {
            isAttackComplete = true;

            LeanTween.delayedCall(gameObject, 1.0f, () =>
            {
                UnregisterAnimKey();
                // The int overload of Random.Range excludes its upper bound, so adding 1 lets Jump
                // itself be one of the results.
                PatternNext = (BossNextState)Random.Range((int)BossNextState.Idle, (int)BossNextState.Jump + 1);
            });
            return;
        }

        // InitAnimKey re-subscribes any handler that has dropped off; aiming and shooting run only
        // when it returns false, that is when not all three emptiness checks report true.
        if (!InitAnimKey())
        {
            // determine bat inward vector
            Vector3 bossToPlayer = target.position - stateController.Owner.transform.position;
            // Zeroing y limits the look rotation to a turn about the vertical axis, even when the
            // player stands higher or lower than the boss.
            bossToPlayer.y = 0;
            Quaternion bossToPlayerQuaternion = Quaternion.LookRotation(bossToPlayer);

            // rotate towards player
            stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, bossToPlayerQuaternion, Time.deltaTime * rotationSpeed);

            // config for shooting
            if(Vector3.Angle(bossToPlayer,transform.forward) < 5 && PatternNext == BossNextState.Null && canAttack && GetComponentInParent<Enemy>().ShotFired < maxShot)
            {
                canAttack = false;

                //Apply the last calculated rotation
                bossToPlayerQuaternion = Quaternion.LookRotation(bossToPlayer);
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

    private void OnShootAnimationKey()
    {
        // sfx
        Singleton<AudioMgr>.Instance.PlaySFX(projectilePrefab.GetComponent<Projectile>().GetRandomSfxThrow);

        target = Singleton<GameController>.Instance.Player.transform;
        // Aiming at the player's x and z but at the shooter's own height keeps the projectile
        // flying level.
        Vector3 shootingTarget = new Vector3(target.position.x, transform.position.y, target.position.z);
        Vector3 shootingDirection = shootingTarget - transform.position;
        GameObject projectileInst = Instantiate(projectilePrefab, shootingPoint.position, Quaternion.LookRotation(shootingDirection));
        // Setting layer on a GameObject changes only that object, so children of the projectile
        // keep the layers from the prefab.
        projectileInst.layer = projectileLayer;
        projectileInst.GetComponent<WingSlash>().Speed = projectileSpeed;
    }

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

    /// <summary>
    /// Because the count rises when the animation starts, a shot counts toward maxShot before its
    /// projectile is spawned.
    /// </summary>
    private void OnStartShootAnimKey()
    {
        GetComponentInParent<Enemy>().ShotFired++;
    }

    private void OnCompleteShootAnimKey()
    {
        canAttack = true;
    }


}
