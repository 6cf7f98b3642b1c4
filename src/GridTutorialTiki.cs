/*
 * Drives a tutorial enemy whose state machine follows the action type held in gridEnemyData.
 * Intro, idle and shoot switch whenever that value changes. Health events push the enemy into
 * damaged or death, and a StunEffect child keeps it in stun. Awake wires the transitions and then
 * builds the machine, which starts in idle. Hits spawn an effect when a hitter is given and then
 * pass their damage to health. Buffs are forwarded to a BuffHandler if one is attached.
 */
using UnityEngine;

public class GridTutorialTiki : Enemy, IHittable, IBuffable
{
    [SerializeField] private GridTutorialIntro gridIntro;
    [SerializeField] private GridTutorialIdle gridIdle;
    [SerializeField] private GridTutorialShoot gridShoot;
    [SerializeField] private Damaged damaged;
    [SerializeField] private Death death;
    [SerializeField] private Stun stun;

    [SerializeField] private GameObject hitPrefab;

    private Vector2 m_tileGridPos = new Vector2(0, 0);

    [SerializeField] private GridActionData gridEnemyData;

    private bool m_isidleOnly = false;
    private float m_remainingTime;


    public bool IsIdleOnly { get => m_isidleOnly; set => m_isidleOnly = value; }
    public Vector2 TileGridPos { get => m_tileGridPos; set => m_tileGridPos = value; }

    protected override void Awake()
    {
        base.Awake();
        SetTransitions();
        // Starts in gridIdle, not gridIntro; the intro is reached from idle once the action type
        // becomes Intro.
        stateMachine = new StateMachine(this.gameObject,
            new State[] { gridIntro, gridIdle, gridShoot, damaged, death, stun},
            gridIdle);
    }

    private void Update()
    {
        stateMachine.Update();
    }

    protected override void SetTransitions()
    {
        // Every one of these conditions reads gridEnemyData.CurActionType, so changing that value
        // is what moves the enemy between intro, idle and shoot.
        gridIntro.AddTransition(new Transition(() => gridEnemyData.CurActionType == GridActionType.Shoot, gridShoot));
        gridIntro.AddTransition(new Transition(() => gridEnemyData.CurActionType == GridActionType.Idle, gridIdle));
        gridIdle.AddTransition(new Transition(() => gridEnemyData.CurActionType == GridActionType.Intro, gridIntro));
        gridIdle.AddTransition(new Transition(() => gridEnemyData.CurActionType == GridActionType.Shoot, gridShoot));
        // Shoot has no direct path to intro; it goes back through idle first.
        gridShoot.AddTransition(new Transition(() => gridEnemyData.CurActionType == GridActionType.Idle, gridIdle));
        // Stun lasts until no StunEffect is left among the children; the search repeats each time
        // the condition is checked.
        stun.AddTransition(new Transition(() => !GetComponentInChildren<StunEffect>(), gridIdle));

        // Both handlers run in order on the same event; the second leaves a stunned enemy in stun.
        damaged.DamageAnimStateExited += () =>
        {
            if (GetComponentInChildren<StunEffect>() && health.IsAlive)
            {
                stateMachine.ChangeState(stun);
            }
        };
        damaged.DamageAnimStateExited += () =>
        {
            if (health.IsAlive && stateMachine.CurrentState != stun)
            {
                stateMachine.ChangeState(gridIdle);
            }
        };
        // Any damage switches to damaged, whatever the current state; the exit handlers above then
        // pick stun or idle.
        health.Damaged += (obj, args) => stateMachine.ChangeState(damaged);
        health.Death += () => stateMachine.ChangeState(death);
    }

    public void OnHit(GameObject hitter, HitEventArgs args)
    {
        // A null hitter skips only the effect; the damage is still applied.
        if (hitter != null)
        {
            GameObject.Instantiate(hitPrefab, args.hitPoint, Quaternion.identity);
        }
        health.TakeDamage(args.damage , hitter);
    }

    public void OnBuff(GameObject buffObject, BuffEventArgs args)
    {
        // Without a BuffHandler on this object, buffs are ignored.
        if(GetComponent<BuffHandler>())
        {
            GetComponent<BuffHandler>().ApplyBuff(buffObject, args);
        }
    }
}
