using UnityEngine;

/// <summary>
/// The ally that the Tikiments power-up calls in: it walks to a cell on the player's side of the
/// grid and then idles, moves and throws at the enemies like a grid tiki, for Duration seconds or
/// until no enemy is left; then it leaves in a puff of smoke and the usual music comes back.
/// </summary>
public class TikimentsAI : Companion
{
    [SerializeField] private GridIntro gridIntro = null;
    [SerializeField] private GridIdle gridIdle = null;
    [SerializeField] private GridMovement gridMovement = null;
    [SerializeField] private GridShoot gridShoot = null;
    [SerializeField] private GridActionData gridActionData = null;

    private float m_duration;
    private float m_timer;
    private bool m_isLeaving;

    public float Duration { get => m_duration; set => m_duration = value; }

    protected override void Awake()
    {
        base.Awake();
        SetTransitions();
        stateMachine = new StateMachine(gameObject, new State[] { gridIntro, gridIdle, gridMovement, gridShoot }, gridIdle);
    }

    private void Start()
    {
        gridActionData.ForceAction(GridActionType.Intro);
    }

    private void Update()
    {
        if (m_isLeaving)
        {
            return;
        }

        m_timer += Time.deltaTime;
        if (m_timer >= m_duration || !HasAvailableTarget)
        {
            Leave();
            return;
        }

        stateMachine.Update();
    }

    protected override void SetTransitions()
    {
        gridIntro.AddTransition(new Transition(() => gridActionData.CurActionType == GridActionType.Shoot, gridShoot));
        gridIntro.AddTransition(new Transition(() => gridActionData.CurActionType == GridActionType.Idle, gridIdle));
        gridIdle.AddTransition(new Transition(() => gridActionData.CurActionType == GridActionType.Intro, gridIntro));
        gridIdle.AddTransition(new Transition(() => gridActionData.CurActionType == GridActionType.Shoot, gridShoot));
        gridIdle.AddTransition(new Transition(() => gridActionData.CurActionType == GridActionType.Move, gridMovement));
        gridMovement.AddTransition(new Transition(() => gridActionData.CurActionType == GridActionType.Idle, gridIdle));
        gridShoot.AddTransition(new Transition(() => gridActionData.CurActionType == GridActionType.Idle, gridIdle));
    }

    private void Leave()
    {
        m_isLeaving = true;
        if (Singleton<TileMgr>.Instance.CurrentTile.TileType == TileType.BattleGridCell)
        {
            Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.RemoveUnit(gameObject, TileGridSide);
        }
        Singleton<InGameEffectsMgr>.Instance.SpawnEffect(InGameEffectType.SMOKE_POOF_SMALL, transform.position, 1f);
        Singleton<AudioMgr>.Instance.ResumeBGM();
        Destroy(gameObject);
    }
}
