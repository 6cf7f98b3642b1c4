/*
 * Runs the same turn, trigger and shot-count loop as the homing attack, but each release key
 * throws a fan of projectiles at points spread sideways around the player. Enter caches the player
 * and animator and hooks the shoot event handlers. Execute turns the owner on the ground plane and
 * fires when it is within 5 degrees; the start, release and complete keys count the shot, spawn
 * the volley and re-arm. After ShotFired on the parent Enemy reaches maxShot, a one-second delay
 * unhooks the handlers and sets PatternNext, and Exit resets the count.
 */
using UnityEngine;

public class WarchiefSpread : State
{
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
    private float projectileSpeed = 5.0f;
    /// <summary>
    /// Not serialized; sets the upper end of each projectile's flight time.
    /// </summary>
    private float atkDuration = 1.5f;

    [Space(20), Header("Layers and Tags")]
    [Layer]
    [SerializeField]
    private int projectileLayer;
    [SerializeField]
    private int maxShot = 5;

    /// <summary>
    /// Cast to int before halving, so odd counts give exactly that many projectiles and even counts
    /// give one more: 3 runs i from -1 to 1, and 4 runs it from -2 to 2.
    /// </summary>
    [SerializeField]
    private float m_spreadCount = 3;
    [SerializeField]
    private float m_spreadOffSet = 1.5f;
    [SerializeField]
    private float rotationSpeed = 5;


    private Transform target;

    private Animator animator;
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
        if (PatternNext != BossNextState.Null)
        {
            return;
        }
        // The flag keeps the delayed call from being scheduled again while the count stays at or
        // above maxShot.
        if (GetComponentInParent<Enemy>().ShotFired >= maxShot && !isAttackComplete)
        {
            isAttackComplete = true;
            LeanTween.delayedCall(gameObject, 1.0f, () =>
            {
                UnregisterAnimKey();
                // Integer Random.Range excludes 3, so the cast receives 1 or 2.
                PatternNext = (BossNextState)Random.Range(1, 3);
            });
            return;
        }

        // Skips the frame when the shoot events still report empty, so the trigger is not set
        // without shot handlers attached.
        if (InitAnimKey())
        {
            return;
        }

        Vector3 dir = target.position - stateController.Owner.transform.position;
        dir.y = 0;

        Quaternion targetRotation = Quaternion.LookRotation(dir);
        stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
        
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
        GameObject projectileObj = null;
        // Two temporary objects build the spread frame: the parent sits at the player's position
        // facing this object, so its local x axis runs sideways across the line of fire.
        GameObject targetPoint = new GameObject();
        GameObject offsetPoint = new GameObject();
        targetPoint.name = "Point";

        targetPoint.transform.position = target.position;
        targetPoint.transform.LookAt(transform.position);


        for (int i = -((int)m_spreadCount / 2); i <= ((int)m_spreadCount / 2); i++)
        {
            // Float Random.Range includes both ends, giving a flight time between 1.3 and 1.5
            // seconds with the default atkDuration, so shots in one fan do not all share the same
            // timing.
            float randomDuration = Random.Range(atkDuration - 0.2f, atkDuration); 
            offsetPoint.transform.SetParent(targetPoint.transform);
            // With a spacing of 1.5 and three shots, the target points lie 1.5 units to one side
            // of the player, on the player, and 1.5 units to the other side.
            offsetPoint.transform.localPosition = new Vector3(i * m_spreadOffSet, 0f, 0f);

            Vector3 targetPosition = offsetPoint.transform.position;

            projectileObj = Instantiate(projectilePrefab, shootingPoint.position, Quaternion.LookRotation(shootingPoint.up, shootingPoint.forward));
            projectileObj.layer = projectileLayer;
            projectileObj.GetComponent<Projectile>().Initialize(gameObject);           
            // The velocity comes from Projectile.HitTargetAtTime, given the spawn point, this
            // shot's target point, Physics.gravity and the randomized duration.
            projectileObj.GetComponent<Rigidbody>().velocity = Projectile.HitTargetAtTime(projectileObj.transform.position, targetPosition, Physics.gravity, randomDuration);

            // The marker receives the same point, duration and projectile radius as the shot it
            // belongs to.
            Singleton<MarkersManager>.Instance.SpawnMarker(targetPosition, projectileObj.GetComponent<Projectile>(), randomDuration, projectileObj.GetComponent<Projectile>().radius, ColorType.RedWide);

            AudioMgr.Instance.PlaySFX(projectileObj.GetComponent<Projectile>().GetRandomSfxThrow);
        }

        // Both helpers are removed after the volley; only the world positions computed from them
        // were needed.
        Destroy(offsetPoint);
        Destroy(targetPoint);
    }
}
