/*
 * Drives a shooting enemy: idle goes to chase on detection or to patrol once a nonzero idle timer
 * reaches Stats.IdleTime, and patrol returns to idle after its waypoints or chases on detection.
 * Chase shoots within Stats.atkRange, returns to patrol when the target is lost, and may dodge;
 * shooting goes back to chase when the target is lost or out of range, and ending a dodge resumes
 * chase. Damage forces the damaged state, and when its animation exits a stunned enemy stays in
 * stun while others resume their previous state. Death forces the death state.
 */
using UnityEngine;

/// <summary>
/// Guarantees a Stats component, which Enemy.Awake fetches with GetComponent.
/// </summary>
[RequireComponent(typeof(Stats))]
public class Spearman : Enemy, IHittable, IBuffable
{
    [SerializeField] private Idle idle = null;
    [SerializeField] private Patrol patrol = null;
    [SerializeField] private Chase chase = null;
    [SerializeField] private Shoot shoot = null;
    [SerializeField] private Dodge dodge = null;
    [SerializeField] private Damaged damaged = null;
    [SerializeField] private Death death = null;
    [SerializeField] private Stun stun = null;

    [SerializeField] private GameObject hitPrefab = null;

    protected override void Awake ()
    {
        base.Awake ();

        SetTransitions ();
        stateMachine = new StateMachine (gameObject, new State[] { idle, patrol, chase, shoot, dodge, damaged, stun, death }, idle);
    }

    private void Update ()
    {
        stateMachine.Update ();
    }

    protected override void SetTransitions ()
    {
        idle.AddTransition (new Transition (Detector.DetectEnemies, chase));
        // The nonzero check blocks an instant switch: with IdleTime 0 and a timer still at 0, the
        // 0 >= 0 test alone would send it to patrol at once.
        idle.AddTransition (new Transition (() => idle.IdleTimer != 0 && idle.IdleTimer >= Stats.IdleTime, patrol));

        patrol.AddTransition (new Transition (() => patrol.WaypointCounter >= patrol.WaypointCount, idle));
        patrol.AddTransition (new Transition (Detector.DetectEnemies, chase));

        // Checked before the lost-target transition, so a lost target is skipped here and leads
        // back to patrol; shooting at a lost target goes back to chase first.
        chase.AddTransition (new Transition (() => Detector.Target && Vector3.Distance (transform.position, Detector.Target.position) <= Stats.atkRange, shoot));
        chase.AddTransition (new Transition (() => !Detector.Target, patrol));
        chase.AddTransition (new Transition (Dodger.CheckDodgeChance, dodge));
        // The || short-circuits, so Distance is never read from a missing target.
        shoot.AddTransition (new Transition (() => !Detector.Target || Vector3.Distance (transform.position, Detector.Target.position) > Stats.atkRange, chase));
        shoot.AddTransition (new Transition (Dodger.CheckDodgeChance, dodge));
        stun.AddTransition (new Transition (() => !GetComponentInChildren<StunEffect> (), idle));
        // Leaving dodge is driven by this event rather than by a checked transition condition.
        dodge.dodgeExit += () =>
        {
            stateMachine.ChangeState (chase);
        };

        // Handlers run in order: stun is set first, and the second handler then leaves it be.
        damaged.DamageAnimStateExited += () =>
        {
            if (GetComponentInChildren<StunEffect> () && health.IsAlive)
            {
                stateMachine.ChangeState (stun);
            }
        };

        damaged.DamageAnimStateExited += () =>
        {
            if (health.IsAlive && stateMachine.CurrentState == damaged)
            {
                stateMachine.ChangeState (stateMachine.PreviousState);
            }
        };

        // Damage forces the damaged state, whichever other state was active; a hit while hurt
        // keeps the state to resume.
        health.Damaged += (object obj, DamagedEventArgs args) =>
        {
            if (stateMachine.CurrentState != damaged)
                stateMachine.ChangeState (damaged);
        };

        health.Death += () =>
        {
            stateMachine.ChangeState (death);
        };
    }

    public void OnHit (GameObject hitter, HitEventArgs args)
    {
        if (hitter != null)
        {
            Instantiate (hitPrefab, args.hitPoint, Quaternion.identity);
        }
        // Damage is applied even with a null hitter; only the hit effect is skipped.
        health.TakeDamage (args.damage, hitter);
    }

    public void OnBuff (GameObject buffObject, BuffEventArgs args)
    {
        if (GetComponent<BuffHandler> ())
        {
            // Buffs reach the BuffHandler only when one is attached.
            GetComponent<BuffHandler> ().ApplyBuff (buffObject, args);
        }
    }
}
