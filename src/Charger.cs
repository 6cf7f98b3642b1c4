/*
 * Drives a charging enemy that waits in idle until Detector.DetectEnemies returns true, then
 * charges, and OnForceCharge switches to charge from any state. Death moves it to the death state,
 * and death, disabling and destruction each remove its AudioSource from the audio manager's list.
 */
using UnityEngine;

public class Charger : Enemy, IHittable, IBuffable
{
    [Header ("[States]")]
    [SerializeField] private Idle idle = null;
    [SerializeField] private Charge charge = null;
    [SerializeField] private Death death = null;
    [SerializeField] private Stun stun = null;

    protected override void Awake ()
    {
        base.Awake ();


        SetTransitions ();
        stateMachine = new StateMachine (gameObject, new State[] { idle, charge, death, stun }, idle);
    }

    private void OnDestroy ()
    {
        Singleton<AudioMgr>.Instance.RemoveAudioSourceFromList (GetComponent<AudioSource> ());
    }

    private void OnDisable ()
    {
        Singleton<AudioMgr>.Instance.RemoveAudioSourceFromList (GetComponent<AudioSource> ());
    }

    protected override void SetTransitions ()
    {
        // The detector method itself is the condition, so detection is evaluated again on each
        // check rather than captured once.
        idle.AddTransition (new Transition (Detector.DetectEnemies, charge));

        health.Death += () =>
        {
            stateMachine.ChangeState (death);
        };

        health.Death += () =>
        {
            Singleton<AudioMgr>.Instance.RemoveAudioSourceFromList (GetComponent<AudioSource> ());
        };
    }

    private void Update ()
    {
        stateMachine.Update ();
    }

    public void OnHit (GameObject hitter, HitEventArgs args)
    {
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

    public void OnForceCharge ()
    {
        stateMachine.ChangeState (charge);
    }
}
