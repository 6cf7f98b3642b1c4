/*
 * Runs the bat's sweep attack. The boss turns toward the player on the ground plane, and once it
 * faces within 5 degrees it triggers a left or right sweep animation. Each sweep's shoot key fires
 * one projectile per shooting point and adds each one to the Enemy's ShotFired count, and the
 * complete key re-arms the next sweep. When ShotFired reaches maxShot and the last sweep has
 * completed, the handlers are removed and PatternNext is set half a second later.
 */
using System;
using UnityEngine;

public class BatSweep : State
{
    private bool isInit;
    private int curShotCount;

    [Space(20f)]
    [Header("References")]
    [SerializeField] private GameObject projectilePrefab;
    [SerializeField] private AnimationEventHelper shootAnimationEvent;
    [SerializeField] private Transform[] shootingPoints;
    
    [Space(20)]
    [Header("Layers and Tags")]
    [Layer]
    [SerializeField] private int projectileLayer;

    [Header("Stats")]
    [SerializeField] private float projectileSpeed = 2f;
    [SerializeField] private int maxShot = 4;
    [SerializeField] private float rotationSpeed = 5f;
    private Transform target;
    private Animator animator;

    [SerializeField]
    private AudioClip[] m_sfxThrowList;
    public BossNextState PatternNext
    {
        get; private set;
    }

    /// <summary>
    /// References are cached on the first entry only; the shot counter shared on the Enemy is reset
    /// on every entry.
    /// </summary>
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
        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
    }

    public override void Execute(StateMachine stateController)
    {
        if (PatternNext != BossNextState.Null)
            return;

        // isAttackComplete is cleared at once so the 0.5 s delayed call is scheduled only once.
        // Random.Range(1, 3) yields only 1 or 2.
        if (GetComponentInParent<Enemy>().ShotFired >= maxShot && isAttackComplete)
        {
            isAttackComplete = false;
            LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                UnregisterAnimKey();
                PatternNext = (BossNextState)UnityEngine.Random.Range(1, 3);
            });
            return;
        }
            

        if (InitAnimKey())
            return;

        Vector3 dirToTarget = target.position - stateController.Owner.transform.position;
        // Zeroing y keeps both the turn and the angle test on the horizontal plane.
        dirToTarget.y = 0;
        Quaternion lookRotation = Quaternion.LookRotation(dirToTarget);

        stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, lookRotation, Time.deltaTime * rotationSpeed);

        // A sweep starts once the boss faces the player and the last one has completed, while
        // waves are still short of maxShot.
        if (Vector3.Angle(dirToTarget, transform.forward) < 5 && PatternNext == BossNextState.Null && canAttack && GetComponentInParent<Enemy>().ShotFired < maxShot)
        {
            canAttack = false;
            isAttackComplete = false;
            lookRotation = Quaternion.LookRotation(dirToTarget);


            // Range(0, 100) gives 0 to 99 and only 51 to 99 pass, so a right sweep is chosen 49
            // times in 100.
            bool isRight = UnityEngine.Random.Range(0, 100) > 50 ? true : false;
            animator.SetBool("IsSweepRight", isRight);
            animator.SetTrigger("SweepAttack");
        }
    }

    public override void Exit(StateMachine stateController)
    {
        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
        PatternNext = BossNextState.Null;
        isAttackComplete = false;
        canAttack = true;
        UnregisterAnimKey();
    }

    /// <summary>
    /// Example: with two shooting points and maxShot 4, each sweep adds 2 to ShotFired, so two
    /// sweeps finish the state.
    /// </summary>
    private void OnShootAnimationKey()
    {
        AudioMgr.Instance.PlaySFX(projectilePrefab.GetComponent<Projectile>().GetSfxThrow[0]);
        AudioMgr.Instance.PlaySFX(m_sfxThrowList[UnityEngine.Random.Range(0, m_sfxThrowList.Length)]);
        for (int i = 0; i < shootingPoints.Length; i++)
        {
            GetComponentInParent<Enemy>().ShotFired++;

            // Adding and then subtracting the same position leaves the point's forward vector,
            // which is then flattened to the ground plane.
            Vector3 dir = shootingPoints[i].transform.position + shootingPoints[i].forward - shootingPoints[i].transform.position;
            dir.y = 0;
            GameObject projectileInst = Instantiate(projectilePrefab, shootingPoints[i].position, Quaternion.LookRotation(dir));
            projectileInst.layer = projectileLayer;
            projectileInst.GetComponent<SonicWave>().Speed = projectileSpeed;
        }
    }
    /// <summary>
    /// Subscribes only where an event reports empty, so calls from Enter and from every Execute add
    /// no duplicates. Execute skips the frame when all three events still report empty.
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
    }

    /// <summary>
    /// Runs at the end of the sweep animation and lets Execute start another sweep or finish the
    /// state.
    /// </summary>
    private void OnCompleteShootAnimKey()
    {
        isAttackComplete = true;
        canAttack = true;
    }

    private bool canAttack = true;
    private bool isAttackComplete;
}
