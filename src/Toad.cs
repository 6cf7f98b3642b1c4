/*
 * Builds the toad boss's behaviour as a state machine. Awake wires all transitions and event
 * handlers, then creates the machine with intro as its first state, and Update advances it every
 * frame. After the intro the boss idles, a pattern selector picks the attack or the sweep, and
 * each attack's PatternNext sends it to idle, jump or the instant attack; jump lands back in idle.
 * Damage and death come through events that force state changes directly, without waiting for a
 * transition check.
 */
using UnityEngine;

[RequireComponent(typeof(Stats))]
public class Toad : Enemy, IHittable
{
    [SerializeField]
    private Intro intro;
    [SerializeField]
    private IdleBoss idle;
    [SerializeField]
    private JumpBoss jump;
    [SerializeField]
    private DamagedBoss damagedBoss;
    [SerializeField]
    private Death death;
    [SerializeField]
    private ToadAttack toadAttack;
    [SerializeField]
    private ToadSweep toadSweep;
    [SerializeField]
    private ToadInstantAttack toadInstantAttack;
    [SerializeField]
    private BossPatternSelector bossPatternSelector;
    [SerializeField]
    private GameObject hitPrefab;

    protected override void Awake()
    {
        // Cleared at spawn, so the spear-only kill achievement in the death handler reflects only
        // this fight.
        Singleton<AchievementMgr>.Instance.HasUsedBombAgainstBoss = false;
        base.Awake();
        // Transitions are set before stateMachine exists; the handlers read that field only when
        // they run, so this order holds as long as no damage or death event fires during Awake.
        SetTransitions();

        stateMachine = new StateMachine(
            this.gameObject,
            new State[] {
                intro ,idle, damagedBoss, toadAttack, toadSweep, toadInstantAttack, death, jump, bossPatternSelector
            },
            intro
        );
    }

    private void Update()
    {
        stateMachine.Update();
    }

    protected override void SetTransitions()
    {
        intro.AddTransition(new Transition(() => intro.isCompleteIntro, idle));
        // Idle hands over to the pattern selector once IdleTimer reaches the IdleTime from Stats.
        idle.AddTransition(new Transition(() => idle.IdleTimer >= Stats.IdleTime, bossPatternSelector));
        bossPatternSelector.AddTransition(new Transition(() => bossPatternSelector.PatternType == BossPatternState.ToadAttack, toadAttack));
        bossPatternSelector.AddTransition(new Transition(() => bossPatternSelector.PatternType == BossPatternState.SweepAttack, toadSweep));
        toadAttack.AddTransition(new Transition(() => toadAttack.PatternNext == BossNextState.Idle, idle));
        toadAttack.AddTransition(new Transition(() => toadAttack.PatternNext == BossNextState.Jump, jump));
        toadAttack.AddTransition(new Transition(() => toadAttack.PatternNext == BossNextState.InstantAttack, toadInstantAttack));
        toadSweep.AddTransition(new Transition(() => toadSweep.PatternNext == BossNextState.Idle, idle));
        toadSweep.AddTransition(new Transition(() => toadSweep.PatternNext == BossNextState.Jump, jump));
        toadSweep.AddTransition(new Transition(() => toadSweep.PatternNext == BossNextState.InstantAttack, toadInstantAttack));
        toadInstantAttack.AddTransition(new Transition(() => toadInstantAttack.PatternNext == BossNextState.Idle, idle));
        toadInstantAttack.AddTransition(new Transition(() => toadInstantAttack.PatternNext == BossNextState.Jump, jump));
        jump.AddTransition(new Transition(() => !jump.HasDestination, idle));
        // Enough spear hits while idling make the boss flinch.
        idle.AddTransition(new Transition(() => damagedBoss.IsHitCountReached, damagedBoss));

        // After the damage animation the boss jumps away, unless it has already died, in which
        // case the death state set by the death handler stays.
        damagedBoss.DamageAnimStateExited += () =>
        {
            if (health.IsAlive)
            {
                stateMachine.ChangeState(jump);
            }
        };
        // When the damaged state reports being stuck, the boss goes straight to picking a new
        // pattern instead.
        damagedBoss.AddTransition(new Transition(() => damagedBoss.IsStuck, bossPatternSelector));

        // Both kill achievements advance by one; the spear variant only when no bomb use was
        // recorded since Awake cleared the flag.
        health.Death += () =>
        {
            stateMachine.ChangeState(death);
            Singleton<AchievementMgr>.Instance.UpdateKillAchievementProgress(AchievementType.KillToad, 1);
            if (!Singleton<AchievementMgr>.Instance.HasUsedBombAgainstBoss)
            {
                Singleton<AchievementMgr>.Instance.UpdateKillAchievementProgress(AchievementType.KillToadWithSpear, 1);
            }
        };
    }

    /// <summary>
    /// Spawns the hit effect at the reported point, then passes the damage and the hitter on to
    /// Health.
    /// </summary>
    public void OnHit(GameObject hitter, HitEventArgs args)
    {
        Instantiate(hitPrefab, args.hitPoint, Quaternion.identity);
        health.TakeDamage(args.damage, hitter);
    }
}
