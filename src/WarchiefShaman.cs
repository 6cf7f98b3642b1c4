/*
 * Builds the warchief shaman boss's behaviour as a state machine, created in Awake and advanced
 * every frame in Update. The boss goes from its intro to idle, and after the idle time a warchief
 * pattern selector picks one of four patterns: attack, summon, spread or homing. Each pattern's
 * PatternNext sends it to idle, or on a Jump result to a teleport that returns to idle once it has
 * no destination. Death forces the death state and advances the kill achievements.
 */
using UnityEngine;

public class WarchiefShaman : Enemy, IHittable
{
    #region private field
    [SerializeField]
    private WarchiefIntro intro;
    [SerializeField]
    private IdleBoss idle;
    [SerializeField]
    private JumpBoss move;
    [SerializeField]
    private DamagedBoss damagedBoss;
    [SerializeField]
    private Death death;
    [SerializeField]
    private WarchiefAttack warchiefAttack;
    [SerializeField]
    private WarchiefSummon warchiefSummon;
    [SerializeField]
    private WarchiefSpread warchiefSpread;
    [SerializeField]
    private WarchiefHoming warchiefHoming;
    [SerializeField]
    private WarchiefPatternSelector warchiefPatternSelector;
    [SerializeField]
    private WarchiefTeleport warchiefTeleport;
    [SerializeField]
    private BossPatternSelector bossPatternSelector;
    [SerializeField]
    private GameObject hitPrefab;
    #endregion

    #region public field
    #endregion

    #region Setter & Getter
    #endregion

    #region Methods
    protected override void Awake()
    {
        // Reset at spawn, so the spear-only achievement in the death handler reflects only this
        // fight.
        Singleton<AchievementMgr>.Instance.HasUsedBombAgainstBoss = false;
        base.Awake();
        // Transitions are set before stateMachine exists; the death handler reads the field only
        // when it runs, so this order holds as long as death does not fire during Awake.
        SetTransitions();

        // move, damagedBoss and bossPatternSelector are registered here but get no transitions in
        // this class, so they can be entered only through ChangeState, which refuses any state
        // missing from this array.
        stateMachine = new StateMachine(
            this.gameObject,
            new State[] {
                intro, idle, damagedBoss, warchiefAttack, warchiefSummon,
                warchiefSpread, warchiefHoming, warchiefTeleport, death, move, warchiefPatternSelector, bossPatternSelector,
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
        // Idle hands over to the warchief pattern selector once IdleTimer reaches the IdleTime
        // from Stats; the generic bossPatternSelector is not used here.
        idle.AddTransition(new Transition(() => idle.IdleTimer >= Stats.IdleTime, warchiefPatternSelector));
        warchiefTeleport.AddTransition(new Transition(() => !warchiefTeleport.HasDestination, idle));
        warchiefPatternSelector.AddTransition(new Transition(() => warchiefPatternSelector.PatternType == BossPatternState.WarchiefAttack, warchiefAttack));
        warchiefPatternSelector.AddTransition(new Transition(() => warchiefPatternSelector.PatternType == BossPatternState.SummonMinion, warchiefSummon));
        warchiefPatternSelector.AddTransition(new Transition(() => warchiefPatternSelector.PatternType == BossPatternState.WarchiefScatter, warchiefSpread));
        warchiefPatternSelector.AddTransition(new Transition(() => warchiefPatternSelector.PatternType == BossPatternState.WarchiefHoming, warchiefHoming));
        warchiefAttack.AddTransition(new Transition(() => warchiefAttack.PatternNext == BossNextState.Idle, idle));
        // For every pattern, a Jump result leads to the teleport state, not to the move state.
        warchiefAttack.AddTransition(new Transition(() => warchiefAttack.PatternNext == BossNextState.Jump, warchiefTeleport));
        warchiefSpread.AddTransition(new Transition(() => warchiefSpread.PatternNext == BossNextState.Idle, idle));
        warchiefSpread.AddTransition(new Transition(() => warchiefSpread.PatternNext == BossNextState.Jump, warchiefTeleport));
        warchiefSummon.AddTransition(new Transition(() => warchiefSummon.PatternNext == BossNextState.Idle, idle));
        warchiefSummon.AddTransition(new Transition(() => warchiefSummon.PatternNext == BossNextState.Jump, warchiefTeleport));
        warchiefHoming.AddTransition(new Transition(() => warchiefHoming.PatternNext == BossNextState.Idle, idle));
        warchiefHoming.AddTransition(new Transition(() => warchiefHoming.PatternNext == BossNextState.Jump, warchiefTeleport));

        // Death handlers run in the order they were added: the state change first, then the
        // achievement update.
        health.Death += () =>
        {
            stateMachine.ChangeState(death);
        };

        health.Death += () =>
        {
            Singleton<AchievementMgr>.Instance.UpdateKillAchievementProgress(AchievementType.KillWarchief, 1);
            // The spear variant counts only when no bomb use was recorded since Awake cleared the
            // flag.
            if (!Singleton<AchievementMgr>.Instance.HasUsedBombAgainstBoss)
            {
                Singleton<AchievementMgr>.Instance.UpdateKillAchievementProgress(AchievementType.KillWarchiefWithSpear, 1);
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
    #endregion
}
