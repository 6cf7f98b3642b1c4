/*
 * Drives a patrolling shooter: idle goes to chase when the detector finds a target or to patrol
 * after Stats.IdleTime, and patrol returns to idle after its waypoints or chases on detection.
 * Chase enters shootThenMove within Stats.atkRange, falls back to patrol when the target is lost,
 * and may dodge; shootThenMove returns to chase when the target leaves range or is lost. Ending a
 * dodge resumes chase. Damage forces the damaged state, after which a living Lieutenant goes to
 * patrol or stun, and stun ends in idle.
 */
using UnityEngine;

public class Lieutenant : Enemy, IHittable, IBuffable
{
    [SerializeField] private Idle idle = null;
    [SerializeField] private Patrol patrol = null;
    [SerializeField] private Chase chase = null;
    [SerializeField] private ShootThenMove shootThenMove = null;
    [SerializeField] private Dodge dodge = null;
    [SerializeField] private Damaged damaged = null;
    [SerializeField] private Stun stun = null;
    [SerializeField] private Death death = null;

    [SerializeField] private GameObject hitPrefab = null;

    protected override void Awake ()
    {
        base.Awake ();

        SetTransitions ();
        stateMachine = new StateMachine (gameObject, new State[] { idle, patrol, chase, shootThenMove, dodge, stun, damaged, death }, idle);
    }

    private void Update ()
    {
        stateMachine.Update ();
    }

    protected override void SetTransitions ()
    {
        idle.AddTransition (new Transition (Detector.DetectEnemies, chase));
        idle.AddTransition (new Transition (() => idle.IdleTimer >= Stats.IdleTime, patrol));

        // With a WaypointCount of 3, the switch happens once WaypointCounter reaches 3.
        patrol.AddTransition (new Transition (() => patrol.WaypointCounter >= patrol.WaypointCount, idle));
        patrol.AddTransition (new Transition (Detector.DetectEnemies, chase));

        // Evaluated before the lost-target check, so a lost target is skipped here and leads
        // back to patrol; shooting at a lost target goes back to chase first.
        chase.AddTransition (new Transition (() => Detector.Target && Vector3.Distance (transform.position, Detector.Target.position) <= Stats.atkRange, shootThenMove));
        chase.AddTransition (new Transition (() => !Detector.Target, patrol));
        chase.AddTransition (new Transition (Dodger.CheckDodgeChance, dodge));
        // The || short-circuits, so Distance is never read from a missing target.
        shootThenMove.AddTransition (new Transition (() => !Detector.Target || Vector3.Distance (transform.position, Detector.Target.position) > Stats.atkRange, chase));
        shootThenMove.AddTransition (new Transition (Dodger.CheckDodgeChance, dodge));
        stun.AddTransition (new Transition (() => !GetComponentInChildren<StunEffect> (), idle));
        dodge.dodgeExit += () =>
        {
            stateMachine.ChangeState (chase);
        };

        // Subscribed first, so a stunned Lieutenant is sent to patrol before the next handler
        // moves it on to stun.
        damaged.DamageAnimStateExited += () =>
        {
            if (health.IsAlive)
            {
                stateMachine.ChangeState (patrol);
            }
        };

        damaged.DamageAnimStateExited += () =>
        {
            if (GetComponentInChildren<StunEffect> () && health.IsAlive)
            {
                stateMachine.ChangeState (stun);
            }
        };

        // Every hit forces the damaged state, even when it is already active.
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
        if (GetComponent<BuffHandler> ())
        {
            GetComponent<BuffHandler> ().ApplyBuff (buffObject, args);
        }
    }
}
