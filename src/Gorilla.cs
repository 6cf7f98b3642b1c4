/*
 * Runs a boss that starts in the intro, idles until the idle timer reaches Stats.IdleTime, then
 * lets the pattern selector pick a consecutive or patterned throw. Either throw ends in idle or a
 * jump by its PatternNext, and the patterned throw may also lead to an instant shot, which in turn
 * ends in idle or a jump. A jump returns to idle once it has no destination. Transitions are wired
 * in SetTransitions before the StateMachine is built, and Update advances it each frame. Death
 * forces the death state and counts kill achievements.
 */
using UnityEngine;

public class Gorilla : Enemy, IHittable, IBuffable
{
    [SerializeField] private Intro          intro          = null;
    [SerializeField] private IdleBoss       idle          = null;
    [SerializeField] private PatrolBoss     patrolBoss     = null;
    [SerializeField] private DamagedBoss    damagedBoss    = null;
    [SerializeField] private Death          death          = null;
    [SerializeField] private GorillaAttack  gorillaAttack  = null;
    [SerializeField] private GorillaAtkPattern gorillaAtkPattern = null;
    [SerializeField] private GorillaInstantShoot gorillaInstantShoot = null;
    [SerializeField] private BossPatternSelector bossPatternSelector = null;
    [SerializeField] private JumpBoss       gorillaJump    = null;
    [SerializeField] private GameObject hitPrefab = null;

    protected override void Awake ()
    {
        base.Awake ();
        // Reset after base.Awake but before any transition can run, so the no-bomb check at death
        // starts from false for this boss.
        Singleton<AchievementMgr>.Instance.HasUsedBombAgainstBoss = false;

        SetTransitions ();
        stateMachine = new StateMachine (gameObject, new State[] { intro, idle, patrolBoss, damagedBoss, death, gorillaJump, gorillaAttack, gorillaAtkPattern, gorillaInstantShoot, bossPatternSelector }, intro);
    }

    private void Update ()
    {
        stateMachine.Update ();
    }

    protected override void SetTransitions ()
    {
        intro.AddTransition (new Transition (() => intro.isCompleteIntro, idle));
        idle.AddTransition (new Transition (() => idle.IdleTimer >= Stats.IdleTime, bossPatternSelector));

        // Only ConsecutiveThrow and PatternThrow have transitions out of the selector here.
        bossPatternSelector.AddTransition (new Transition (() => bossPatternSelector.PatternType == BossPatternState.ConsecutiveThrow, gorillaAttack));
        bossPatternSelector.AddTransition (new Transition (() => bossPatternSelector.PatternType == BossPatternState.PatternThrow, gorillaAtkPattern));
        gorillaAttack.AddTransition (new Transition (() => gorillaAttack.PatternNext == BossNextState.Idle, idle));
        gorillaAttack.AddTransition (new Transition (() => gorillaAttack.PatternNext == BossNextState.Jump, gorillaJump));

        gorillaAtkPattern.AddTransition (new Transition (() => gorillaAtkPattern.PatternNext == BossNextState.Idle, idle));
        gorillaAtkPattern.AddTransition (new Transition (() => gorillaAtkPattern.PatternNext == BossNextState.Jump, gorillaJump));
        // The instant shot is reachable only from the patterned throw.
        gorillaAtkPattern.AddTransition (new Transition (() => gorillaAtkPattern.PatternNext == BossNextState.InstantAttack, gorillaInstantShoot));

        gorillaInstantShoot.AddTransition (new Transition (() => gorillaInstantShoot.PatternNext == BossNextState.Idle, idle));
        gorillaInstantShoot.AddTransition (new Transition (() => gorillaInstantShoot.PatternNext == BossNextState.Jump, gorillaJump));

        gorillaJump.AddTransition (new Transition (() => !gorillaJump.HasDestination, idle));


        // Runs after Enemy.OnDeath, which base.Awake subscribed first, so the score popup appears
        // before the death state.
        health.Death += () =>
        {
            stateMachine.ChangeState (death);
            Singleton<AchievementMgr>.Instance.UpdateKillAchievementProgress (AchievementType.KillGorilla, 1);
            if (!Singleton<AchievementMgr>.Instance.HasUsedBombAgainstBoss)
            {
                // Counted only when the bomb flag stayed false since Awake.
                Singleton<AchievementMgr>.Instance.UpdateKillAchievementProgress (AchievementType.KillGorillaWithSpear, 1);
            }
        };
    }

    public void OnHit (GameObject hitter, HitEventArgs args)
    {
        // The hit effect spawns for every hit, at the hit point with no rotation.
        Instantiate (hitPrefab, args.hitPoint, Quaternion.identity);
        health.TakeDamage (args.damage, hitter);
    }

    public void OnBuff (GameObject buffObject, BuffEventArgs args)
    {
        if (GetComponent<BuffHandler> ())
        {
            GetComponent<BuffHandler> ().ApplyBuff (buffObject, args);
        }
    }
}
