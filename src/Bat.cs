/*
 * Runs a boss as a state machine that starts in the intro, idles until the idle timer reaches
 * Stats.IdleTime, then lets the pattern selector choose one of three attack states. Each attack
 * ends in idle or a jump according to its PatternNext, and a jump returns to idle once it has no
 * destination. SetTransitions wires the conditions onto the state components before Awake builds
 * the StateMachine from them, and Update advances the machine each frame. Death forces the death
 * state and counts kill achievements.
 */
using UnityEngine;

public class Bat : Enemy, IHittable
{
    [SerializeField] private Intro         intro         = null;
    [SerializeField] private IdleBoss      idle          = null;
    [SerializeField] private JumpBoss      jump          = null;
    [SerializeField] private DamagedBoss   damagedBoss   = null;
    [SerializeField] private Death         death         = null;
    [SerializeField] private BatAttack     batAttack     = null;
    [SerializeField] private BatSweep      batSweep      = null;
    [SerializeField] private BatAttackPattern batAttackPattern = null;
    [SerializeField] private BossPatternSelector bossPatternSelector = null;

    [SerializeField] private GameObject hitPrefab = null;

    protected override void Awake ()
    {
        // Reset before anything else so the no-bomb check at death starts from false for this
        // boss.
        Singleton<AchievementMgr>.Instance.HasUsedBombAgainstBoss = false;
        base.Awake ();
        SetTransitions ();
        // Built after SetTransitions; the death handler reads the stateMachine field only when
        // Death fires, so it sees this instance.
        stateMachine = new StateMachine (gameObject, new State[] { intro, idle, damagedBoss, batAttack, batSweep, batAttackPattern, death, jump, bossPatternSelector }, intro);
    }

    private void Update ()
    {
        stateMachine.Update ();
    }

    protected override void SetTransitions ()
    {
        intro.AddTransition (new Transition (() => intro.isCompleteIntro, idle));
        idle.AddTransition (new Transition (() => idle.IdleTimer >= Stats.IdleTime, bossPatternSelector));

        bossPatternSelector.AddTransition (new Transition (() => bossPatternSelector.PatternType == BossPatternState.BatAttack, batAttack));
        bossPatternSelector.AddTransition (new Transition (() => bossPatternSelector.PatternType == BossPatternState.BatSweep, batSweep));
        bossPatternSelector.AddTransition (new Transition (() => bossPatternSelector.PatternType == BossPatternState.BatAttackPattern, batAttackPattern));
        batAttack.AddTransition (new Transition (() => batAttack.PatternNext == BossNextState.Idle, idle));
        batAttack.AddTransition (new Transition (() => batAttack.PatternNext == BossNextState.Jump, jump));

        batSweep.AddTransition (new Transition (() => batSweep.PatternNext == BossNextState.Idle, idle));
        batSweep.AddTransition (new Transition (() => batSweep.PatternNext == BossNextState.Jump, jump));

        batAttackPattern.AddTransition (new Transition (() => batAttackPattern.PatternNext == BossNextState.Idle, idle));
        batAttackPattern.AddTransition (new Transition (() => batAttackPattern.PatternNext == BossNextState.Jump, jump));

        jump.AddTransition (new Transition (() => !jump.HasDestination, idle));

        // Enemy.Awake subscribed OnDeath first, so the score popup runs before this handler
        // switches to the death state.
        health.Death += () =>
        {
            stateMachine.ChangeState (death);
            Singleton<AchievementMgr>.Instance.UpdateKillAchievementProgress (AchievementType.KillBat, 1);
            // KillBat is counted on every death, the spear variant only while the bomb flag is
            // still false.
            if (!Singleton<AchievementMgr>.Instance.HasUsedBombAgainstBoss)
            {
                Singleton<AchievementMgr>.Instance.UpdateKillAchievementProgress (AchievementType.KillBatWithSpear, 1);
            }
        };
    }

    public void OnHit (GameObject hitter, HitEventArgs args)
    {
        // The hit effect spawns for every hit, at the hit point with no rotation.
        Instantiate (hitPrefab, args.hitPoint, Quaternion.identity);
        health.TakeDamage (args.damage, hitter);
    }
}
