/*
 * Drives a grid enemy whose moves follow GridActionData.CurActionType: from grid idle it can enter
 * intro, shooting or movement, and intro, movement and shooting go back to idle when the action
 * type changes. It starts in grid idle. Any damage forces the damaged state; when its animation
 * exits, a living enemy with a StunEffect child is stunned, any other living one goes to grid
 * idle, and stun itself ends in idle once the effect is gone. Death forces the death state.
 */
using UnityEngine;

public class GridTiki : Enemy, IHittable, IBuffable
{
    [SerializeField] private GridIntro gridIntro = null;
    [SerializeField] private GridIdle gridIdle = null;
    [SerializeField] private GridMovement gridMovement = null;
    [SerializeField] private GridShoot gridShoot = null;
    [SerializeField] private Damaged damaged = null;
    [SerializeField] private Death death = null;
    [SerializeField] private Stun stun = null;

    [SerializeField] private GameObject hitPrefab = null;

    [SerializeField] private GridActionData gridEnemyData = null;

    private float m_remainingTime = 0;

    protected override void Awake ()
    {
        base.Awake ();

        SetTransitions ();
        // Starts in grid idle.
        stateMachine = new StateMachine (gameObject, new State[] { gridIntro, gridMovement, gridIdle, gridShoot, damaged, death, stun }, gridIdle);
    }

    private void Update ()
    {
        stateMachine.Update ();
    }

    protected override void SetTransitions ()
    {
        gridIntro.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Shoot, gridShoot));
        gridIntro.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Idle, gridIdle));
        gridIdle.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Intro, gridIntro));
        gridIdle.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Shoot, gridShoot));
        gridIdle.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Move, gridMovement));
        gridMovement.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Idle, gridIdle));
        gridShoot.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Idle, gridIdle));
        // The child search repeats on every check until the effect is gone.
        stun.AddTransition (new Transition (() => !GetComponentInChildren<StunEffect> (), gridIdle));

        damaged.DamageAnimStateExited += () =>
        {
            // Both checks are needed: a dying enemy with a stun effect is not moved to stun.
            if (GetComponentInChildren<StunEffect> () && health.IsAlive)
            {
                stateMachine.ChangeState (stun);
            }
        };

        // Runs after the stun handler and sends a living enemy that was not stunned to grid idle.
        damaged.DamageAnimStateExited += () =>
        {
            if (health.IsAlive && stateMachine.CurrentState != stun)
            {
                stateMachine.ChangeState (gridIdle);
            }
        };

        // There is no check for already being in damaged, so each hit requests the damaged state
        // again.
        health.Damaged += (object obj, DamagedEventArgs args) =>
        {
            stateMachine.ChangeState (damaged);
        };

        health.Death += () =>
        {
            stateMachine.ChangeState (death);
        };
    }

    public void OnHit (GameObject hitter, HitEventArgs args)
    {
        // Damage is applied even with a null hitter; only the hit effect is skipped.
        if (hitter != null)
        {
            Instantiate (hitPrefab, args.hitPoint, Quaternion.identity);
        }
        health.TakeDamage (args.damage, hitter);
    }

    public void OnBuff (GameObject buffObject, BuffEventArgs args)
    {
        // Buffs are dropped when no BuffHandler is attached.
        if (GetComponent<BuffHandler> ())
        {
            GetComponent<BuffHandler> ().ApplyBuff (buffObject, args);
        }
    }
}
