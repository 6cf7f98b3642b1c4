/*
 * Drives a grid enemy whose moves come from GridActionData.CurActionType: idle can switch to
 * intro, spread shot or movement, and intro, movement and shooting lead back to idle once the
 * action type says so. It starts in grid idle. Stun ends in grid idle when no StunEffect remains
 * among its children. When the damaged animation exits, two handlers decide between stun and the
 * previous state, and death forces the death state.
 */
using UnityEngine;

public class GridSpreadShotTiki : Enemy, IHittable, IBuffable
{
    [SerializeField] private GridIntro gridIntro = null;
    [SerializeField] private GridIdle gridIdle = null;
    [SerializeField] private GridMovement gridMovement = null;
    [SerializeField] private GridSpreadShoot gridSpreadShoot = null;
    [SerializeField] private Damaged damaged = null;
    [SerializeField] private Death death = null;
    [SerializeField] private Stun stun = null;

    [SerializeField] private GameObject hitPrefab = null;
    [SerializeField] private GridActionData gridEnemyData = null;

    protected override void Awake ()
    {
        base.Awake ();

        SetTransitions ();
        // Starts in grid idle.
        stateMachine = new StateMachine (gameObject, new State[] { gridIntro, gridMovement, gridIdle, gridSpreadShoot, damaged, death, stun }, gridIdle);
    }

    private void Update ()
    {
        stateMachine.Update ();
    }

    protected override void SetTransitions ()
    {
        // Each condition reads the shared GridActionData, so whatever sets CurActionType steers
        // every state.
        gridIntro.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Shoot, gridSpreadShoot));
        gridIntro.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Idle, gridIdle));
        gridIdle.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Intro, gridIntro));
        gridIdle.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Shoot, gridSpreadShoot));
        gridIdle.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Move, gridMovement));
        gridMovement.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Idle, gridIdle));
        gridSpreadShoot.AddTransition (new Transition (() => gridEnemyData.CurActionType == GridActionType.Idle, gridIdle));
        // The child search repeats on every check until the effect is gone.
        stun.AddTransition (new Transition (() => !GetComponentInChildren<StunEffect> (), gridIdle));

        damaged.DamageAnimStateExited += () =>
        {
            // Stun applies only to a living enemy that still carries a StunEffect child.
            if (GetComponentInChildren<StunEffect> () && health.IsAlive)
            {
                stateMachine.ChangeState (stun);
            }
        };

        // Runs after the stun handler and leaves a stunned enemy in stun; any other living enemy
        // resumes its previous state.
        damaged.DamageAnimStateExited += () =>
        {
            if (health.IsAlive && stateMachine.CurrentState == damaged)
            {
                stateMachine.ChangeState (stateMachine.PreviousState);
            }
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
