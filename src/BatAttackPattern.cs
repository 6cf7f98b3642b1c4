/*
 * Runs one bat boss attack round. On entry the boss leaves its grid cell and plays an intro; the
 * intro's animation key tweens the boss to a destination tile and moves the internal state to
 * Attack. AttackUpdate then picks one of five shot patterns and fires its animation trigger, and
 * each shoot key from that animation spawns projectiles along tile lanes through ShootatIndex.
 * When a pattern finishes it sets AttackComplete, which waits one second, unsubscribes the
 * animation handlers and sets PatternNext, the value the state machine reads to leave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class BatAttackPattern : State
{
    /// <summary>
    /// Max only marks the count: Random.Range(0, (int)Max) yields 0 to 4, so Max is never drawn. As
    /// the first value of curAttackPattern it matches no case in OnShootAnimationKey, so a key that
    /// arrives before a pattern is chosen fires nothing.
    /// </summary>
    private enum AttackPattern { Random, Increment, Decrement, Two, Three, Max }
    /// <summary>
    /// Initialize idles until the intro jump finishes, and Wait idles while the delayed completion
    /// call is pending.
    /// </summary>
    private enum AttackState { Initialize, Attack, AttackComplete, Wait }

    private bool isInit;
    private int curShotCount;

    [Space(20f)]
    [Header("References")]
    [SerializeField] private GameObject projectilePrefab;
    [SerializeField] private AnimationEventBat animEventBat;
    [SerializeField] private AnimationEventHelper shootAnimationEvent;
    [SerializeField] private TrailRenderer m_leftTrail;
    [SerializeField] private TrailRenderer m_rightTrail;

    [Space(20)]
    [Header("Layers and Tags")]
    [Layer]
    [SerializeField] private int projectileLayer;

    [Header("Stats")]
    [SerializeField] private float projectileSpeed = 5f;
    [SerializeField] private int maxShot = 5;
    [SerializeField] private float rotationSpeed = 5f;
    private Transform target;
    private Animator animator;

    private bool isAttackComplete;

    public BossNextState PatternNext
    {
        get; private set;
    }

    public override void Enter(StateMachine stateController)
    {
        if (!isInit)
        {
            target = GameController.Instance.Player.transform;
            animator = stateController.Owner.GetComponent<Enemy>().Animator;
            isInit = true;
        }
        InitAnimKey();

        curAttackState = AttackState.Initialize;
        PatternNext = BossNextState.Null;
        isAttackComplete = false;
        canAttack = true;

        TileMgr.Instance.CurrentTile.GetPoints().TileGrid.RemoveUnit(stateController.Owner.gameObject);

        // targetPos is shared with ShootatIndex, which overwrites it with lane positions, so it is
        // recomputed on every entry before the intro jump reads it.
        targetPos = TileMgr.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(stateController.Owner.gameObject, new Vector2(2, 4));

        // The intro animation's key calls OnStartJumping, and that call is what eventually moves
        // the round out of Initialize.
        stateController.Owner.GetComponent<Enemy>().Animator.SetTrigger("IsIntroPattern");
    }

    public override void Execute(StateMachine stateController)
    {
        if (PatternNext != BossNextState.Null)
            return;

        // Skips the frame when every handler event still reports empty after InitAnimKey's
        // subscription attempt.
        if (InitAnimKey())
            return;

        // Eases the boss toward world left each frame; deltaTime * rotationSpeed sets how far each
        // Slerp step goes.
        Quaternion lookRotation = Quaternion.LookRotation(Vector3.left);
        stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, lookRotation, Time.deltaTime * rotationSpeed);

        //SWITCH BEHAVIOUR

        switch (curAttackState)
        {
            case AttackState.Initialize:
                InitializeUpdate();
                break;
            case AttackState.Attack:
                AttackUpdate();
                break;
            case AttackState.AttackComplete:
                AttackCompleteUpdate();
                break;
            case AttackState.Wait:
                break;
        }
    }

    private void InitializeUpdate()
    {

    }

    private void AttackUpdate()
    {
        // canAttack is cleared on the first pass and set back only by Enter, so one pattern is
        // drawn per round.
        if (PatternNext == BossNextState.Null && canAttack)
        {
            canAttack = false;

            curAttackPattern = (AttackPattern)Random.Range(0, (int)AttackPattern.Max);

            // Random and both stepping patterns share the TriggerPattern animation, while the lane
            // patterns use ShootAttack; which shots fire is decided later from curAttackPattern.
            switch (curAttackPattern)
            {
                case AttackPattern.Random:
                case AttackPattern.Increment:
                case AttackPattern.Decrement:
                    animator.SetTrigger("TriggerPattern");
                    break;
                case AttackPattern.Two:
                case AttackPattern.Three:
                    animator.SetTrigger("ShootAttack");
                    break;
            }
        }
    }

    private void AttackCompleteUpdate()
    {
        // The state switches to Wait at once, so this delayed call is scheduled only once per
        // round.
        LeanTween.delayedCall(gameObject, 1f, () =>
        {
            UnregisterAnimKey();
            // Integer Random.Range excludes the upper bound, so only 1 or 2 is cast to
            // BossNextState.
            PatternNext = (BossNextState)Random.Range(1, 3);
        });
        curAttackState = AttackState.Wait;
    }

    /// <summary>
    /// Clears the shared ShotFired counter and removes the handlers, so a later state does not
    /// receive this state's animation keys.
    /// </summary>
    public override void Exit(StateMachine stateController)
    {
        curAttackState = AttackState.Initialize;
        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
        PatternNext = BossNextState.Null;
        isAttackComplete = false;
        UnregisterAnimKey();
    }

    private void OnShootAnimationKey()
    {
        switch (curAttackPattern)
        {
            case AttackPattern.Random:
                PatternShotIncrement();
                break;
            case AttackPattern.Increment:
                PatternShotIncrement();
                break;
            case AttackPattern.Decrement:
                PatternShotDecrement();
                break;
            case AttackPattern.Two:
                ShotLane(2);
                break;
            case AttackPattern.Three:
                ShotLane(3);
                break;
        }
    }
    /// <summary>
    /// Adds each handler only where its event reports empty, so the calls from Enter and from every
    /// Execute add no duplicates. Returns true only when all four events still report empty
    /// afterwards.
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
        if (animEventBat.IsIntroEmpty)
        {
            animEventBat.IntroAnimKeyed += OnStartJumping;
        }
        return animEventBat.IsIntroEmpty && shootAnimationEvent.IsStartEmpty && shootAnimationEvent.IsCompleteEmpty && shootAnimationEvent.IsEmpty;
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
        if (!animEventBat.IsIntroEmpty)
        {
            animEventBat.IntroAnimKeyed -= OnStartJumping;
        }
        return !animEventBat.IsIntroEmpty && !shootAnimationEvent.IsStartEmpty && !shootAnimationEvent.IsCompleteEmpty && !shootAnimationEvent.IsEmpty;
    }

    /// <summary>
    /// Runs at the start of each shoot animation. It counts the volley on the Enemy, draws a start
    /// lane from 0 to 4 and restarts the step counter at 1.
    /// </summary>
    private void OnStartShootAnimKey()
    {
        GetComponentInParent<Enemy>().ShotFired++;
        randomIndex = Random.Range(0, 5);
        patternShotCnt = 1;
    }

    /// <summary>
    /// Tweens the Enemy to targetPos over moveTime (0.5 s), and only when the tween completes does
    /// AttackUpdate start running.
    /// </summary>
    public void OnStartJumping()
    {
        LeanTween.move(GetComponentInParent<Enemy>().gameObject, targetPos, moveTime).setOnComplete(() =>
        {
            curAttackState = AttackState.Attack;
        });
    }

    private void OnCompleteShootAnimKey()
    {

    }

    private float moveTime = 0.5f;
    private AttackPattern curAttackPattern = AttackPattern.Max;
    private int patternShotCnt = 1;
    private AttackState curAttackState;
    private int randomIndex;
    private bool canAttack = true;
    private Vector3 targetPos;
    int projectileIndex;

    // Ability Pattern
    private void PatternShotIncrement()
    {
        // Fires while the counter is at most 5; the lane wraps from 4 back to 0.
        if (patternShotCnt <= 5)
        {
            ShootatIndex(randomIndex);

            if (randomIndex >= 4)
            {
                randomIndex = 0;
            }
            else
            {
                randomIndex++;
            }
            patternShotCnt++;
        }

        // Example: start lane 3 fires lanes 3, 4, 0 and 1, and the fourth shot raises the count
        // from 1 to 5, which ends the pattern.
        if (patternShotCnt == 5)
        {
            curAttackState = AttackState.AttackComplete;
        }
    }

    private void PatternShotDecrement()
    {
        if (patternShotCnt <= 5)
        {
            ShootatIndex(randomIndex);

            // Walks the lanes downward and wraps from 0 to 4. Example: start lane 1 fires lanes 1,
            // 0, 4 and 3 before the count reaches 5.
            if (randomIndex <= 0)
            {
                randomIndex = 4;
            }
            else
            {
                randomIndex--;
            }
            patternShotCnt++;
        }

        if (patternShotCnt == 5)
        {
            curAttackState = AttackState.AttackComplete;
        }
    }

    /// <summary>
    /// Coroutine form of the increment walk. It takes five shots one lane apart with delay seconds
    /// between them, uses a local start lane, then waits 0.5 s before AttackComplete.
    /// </summary>
    private System.Collections.IEnumerator IncrementalShot(float delay)
    {
        int randomIndex = Random.Range(0, 5);
        int shotCnt = 0;

        while (shotCnt < 5)
        {
            ShootatIndex(randomIndex);

            if (randomIndex >= 4)
            {
                randomIndex = 0;
            }
            else
            {
                randomIndex++;
            }
            shotCnt++;
            yield return new WaitForSeconds(delay);
        }
        yield return new WaitForSeconds(0.5f);
        curAttackState = AttackState.AttackComplete;
    }

    private System.Collections.IEnumerator DecrementalShot(float delay)
    {
        int randomIndex = Random.Range(0, 5);
        int shotCnt = 0;

        while (shotCnt < 5)
        {
            ShootatIndex(randomIndex);

            if (randomIndex <= 0)
            {
                randomIndex = 4;
            }
            else
            {
                randomIndex--;
            }
            shotCnt++;
            yield return new WaitForSeconds(delay);
        }
        yield return new WaitForSeconds(0.5f);
        curAttackState = AttackState.AttackComplete;
    }

    /// <summary>
    /// Fires each of the five lanes once in random order. Every chosen index is removed from the
    /// list, so the draw range shrinks from 5 to 1.
    /// </summary>
    private System.Collections.IEnumerator RandomShot(float delay)
    {
        List<int> listIndex = new List<int>();
        listIndex.Add(0);
        listIndex.Add(1);
        listIndex.Add(2);
        listIndex.Add(3);
        listIndex.Add(4);

        int randomIndex = 0;
        int shotCnt = 0;

        while (shotCnt < 5)
        {
            randomIndex = listIndex[Random.Range(0, listIndex.Count)];
            ShootatIndex(randomIndex);
            listIndex.Remove(randomIndex);
            shotCnt++;
            yield return new WaitForSeconds(delay);
        }

        yield return new WaitForSeconds(0.5f);
        curAttackState = AttackState.AttackComplete;
    }

    /// <summary>
    /// Spawns one projectile at grid cell (index, 3), raised to height 1 and facing world left, and
    /// shows the wing trails for 0.2 s.
    /// </summary>
    private void ShootatIndex(int index)
    {
        m_leftTrail.enabled = true;
        m_rightTrail.enabled = true;
        targetPos = TileMgr.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(new Vector2(index, 3));
        targetPos.y = 1;
        GameObject projectileInst = Instantiate(projectilePrefab, targetPos, Quaternion.LookRotation(Vector3.left));
        projectileInst.layer = projectileLayer;
        projectileInst.GetComponent<WingSlash>().Speed = projectileSpeed;
        AudioMgr.Instance.PlaySFX(projectilePrefab.GetComponent<Projectile>().GetRandomSfxThrow);
        LeanTween.delayedCall(0.2f, () =>
        {
            m_leftTrail.enabled = false;
            m_rightTrail.enabled = false;
        });
    }

    /// <summary>
    /// Fires laneCnt different lanes at once with a single sound. Because lanes are drawn without
    /// replacement, laneCnt 3 leaves two of the five lanes clear. laneCnt must stay at most 5,
    /// since a sixth draw would index an empty list.
    /// </summary>
    private void ShotLane(int laneCnt)
    {
        AudioMgr.Instance.PlaySFX(projectilePrefab.GetComponent<Projectile>().GetSfxThrow[0]);
        List<int> listIndex = new List<int>();
        listIndex.Add(0);
        listIndex.Add(1);
        listIndex.Add(2);
        listIndex.Add(3);
        listIndex.Add(4);

        int randomIndex = 0;

        for (int i = 0; i < laneCnt; i++)
        {
            randomIndex = listIndex[Random.Range(0, listIndex.Count)];
            ShootatIndex(randomIndex);
            listIndex.Remove(randomIndex);
        }

        // Completion follows one second after the volley, whatever the animation is doing.
        LeanTween.delayedCall(1f, () =>
        {
            curAttackState = AttackState.AttackComplete;
        });
    }
}
