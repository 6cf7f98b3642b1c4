/*
 * Drives a charging enemy's attack. Enter plays a cue, turns off the NavMeshAgent, prepares the
 * damage trigger's handler and, after a marker pop and 0.3 s, fires the Charge animation. That
 * animation's prep key starts a charge-time countdown and a lane indicator. When the countdown
 * ends with the owner alive, hasCharged makes Execute move the owner left each frame until its
 * damage collider leaves the main camera's view, and the owner is then killed without a drop. Exit
 * hands movement back to the agent, and SendDamage decides what each touched collider receives.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
[Serializable]
public class ChargerStats
{
    public GameObject dashEffect;
    public GameObject attentionMarker;
    public ChargerLaneIndicator laneIndicator;
    public Trigger damageTrigger;
    public AnimationEventHelper chargerPrepEvent;
    public int damage = 1;
    public float chargingTime = 3f;
    public float chargeSpeed = 5f;
    public float damageRadius = 2f;
}
public class Charge : State
{
    public GameObject dashEffect;
    public GameObject attentionMarker;
    public ChargerLaneIndicator laneIndicator;
    public Trigger damageTrigger;
    public AnimationEventHelper chargerPrepEvent;
    [SerializeField]
    private AudioSource m_audioSource;
    [SerializeField]
    private AudioClip[] m_sfxClips;

    public int damage = 1;
    public float chargingTime = 3f;
    public float chargeSpeed = 5f;
    public float damageRadius = 2f;

    [SerializeField]
    private Transform exclamationAnchor;
    [SerializeField]
    private Transform dashFxAnchor;
    [SerializeField]
    private float destroyDelay = 1f;

    /// <summary>
    /// Gates the movement in Execute; set by OnChargeTimeComplete and cleared on Enter and at the
    /// off-screen check.
    /// </summary>
    private bool hasCharged;
    private Enemy owner;

    public override void Enter(StateMachine stateController)
    {
        // The manager's SFX volume is divided into the 0 to 1 range an AudioSource uses, e.g. 80
        // becomes 0.8.
        m_audioSource.volume = Singleton<AudioMgr>.Instance.SFXvolume / 100f;
        Singleton<AudioMgr>.Instance.AddToAudioSourceList(m_audioSource);
        m_audioSource.clip = m_sfxClips[0];
        m_audioSource.Play();

        hasCharged = false;
        if (owner == null)
        {
            owner = stateController.Owner.GetComponent<Enemy>();
        }

        // The agent stays off for the whole state so navigation does not fight the per-frame
        // transform moves in Execute; Exit turns it back on.
        stateController.Owner.GetComponent<Enemy>().Agent.enabled = false;

        //Trigger Settings
        damageTrigger.Collider.isTrigger = true;
        damageTrigger.enabled = false;

        ((CapsuleCollider)damageTrigger.Collider).radius = owner.Stats.chargeRadius;
        // The lambda captures this state machine so SendDamage can read the owner's health and
        // components.
        damageTrigger.TriggerEntered += (Collider collider) => SendDamage(collider, stateController);

        // Subscribed only while the helper has no handler, so re-entering the state does not add a
        // second prep callback.
        if (chargerPrepEvent.IsEmpty)
        {
            chargerPrepEvent.AnimationKeyed += () => PrepAnimKeyEvent(stateController);
        }

        // Faces world left, the direction Execute moves in.
        stateController.Owner.transform.rotation = Quaternion.LookRotation(Vector3.left);

        GameObject effect = Instantiate(attentionMarker, exclamationAnchor.position, Quaternion.identity);
        GameObject sprite = effect.GetComponentInChildren<SpriteRenderer>().gameObject;
        // Pushes the marker sprite 0.025 forward over 0.15 s and back once, then destroys the
        // whole marker 0.5 s later.
        LeanTween.moveLocal(sprite, Vector3.forward * 0.025f, 0.15f)
            .setEase(LeanTweenType.easeOutCubic)
            .setLoopPingPong(1)
            .setOnComplete(() =>
            {
                Destroy(effect.gameObject, 0.5f);
            });

        // The Charge animation starts 0.3 s after entry; its prep key later calls
        // PrepAnimKeyEvent.
        LeanTween.delayedCall(0.3f, () =>
        {
            stateController.Owner.GetComponent<Enemy>().Animator.SetTrigger("Charge");
        });
    }

    public override void Execute(StateMachine stateController)
    {
        // Example of the move below: chargeSpeed 5, a 0.02 s frame and an enemy clock timeScale of
        // 1 move the owner 0.1 units left, while a timeScale of 0 freezes it.
        if (hasCharged)
        {
            // Comparing clips switches to the second clip once, so Play is not restarted every
            // frame.
            if (m_audioSource.clip != m_sfxClips[1])
            {
                m_audioSource.clip = m_sfxClips[1];
                m_audioSource.Play();
            }
            //Use transform instead of RB so that it does not stop at the corner of the level
            stateController.Owner.transform.position += Vector3.left * Time.deltaTime * owner.Stats.chargeSpeed * Chronos.Timekeeper.instance.Clock("Enemy").timeScale;

            //Destroy when out of camera bounds
            if (!GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(Camera.main), damageTrigger.Collider.bounds))
            {
                // The charge ends off screen, so the kill is scheduled once.
                hasCharged = false;
                // After destroyDelay seconds the owner loses its drop and takes 9999 damage, so
                // leaving the screen ends in its death.
                LeanTween.delayedCall(destroyDelay, () =>
                {
                    stateController.Owner.GetComponent<CollectibleDropper>().HasDrop = false;
                    stateController.Owner.GetComponent<Enemy>().Health.TakeDamage(9999, null);
                });
            }
        }
    }

    public override void Exit(StateMachine stateController)
    {
        // Restores the navigation Enter switched off.
        stateController.Owner.GetComponent<Enemy>().Agent.enabled = true;
    }

    private void PrepAnimKeyEvent(StateMachine stateController)
    {
        // The countdown and the indicator share the owner's chargeTime, so the lane warning lasts
        // exactly as long as the wait before the dash.
        LeanTween.delayedCall(owner.Stats.chargeTime, () => OnChargeTimeComplete(stateController));

        // The indicator sits at the owner, rotated to face down, and gets the same radius as the
        // damage trigger.
        ChargerLaneIndicator indicator = Instantiate(laneIndicator, stateController.Owner.transform.position, Quaternion.LookRotation(Vector3.down));
        indicator.Init(owner.Stats.chargeTime, owner.Stats.chargeRadius, stateController.Owner.GetComponent<Enemy>());
    }

    private void OnChargeTimeComplete(StateMachine stateController)
    {
        // A charger killed during the countdown never starts moving.
        if (!stateController.Owner.GetComponent<Enemy>().Health.IsAlive)
        {
            return;
        }

        hasCharged = true;
        damageTrigger.enabled = false;
        stateController.Owner.GetComponent<Enemy>().Animator.SetTrigger("MoveForward");

        Transform ownerTransform = stateController.Owner.transform;
        // The dash effect is parented to the owner so it travels with it, and is destroyed when
        // the owner's Health raises Death.
        GameObject dashFx = GameObject.Instantiate(dashEffect, dashFxAnchor.position, ownerTransform.rotation, ownerTransform);
        Action del = () => GameObject.Destroy(dashFx);
        stateController.Owner.GetComponent<Health>().Death += () =>
        {
            del.Invoke();
            stateController.Owner.GetComponent<Health>().Death -= del;
        };
    }

    private void SendDamage(Collider other, StateMachine stateController)
    {
        // Touches after the owner has died do nothing.
        if (!stateController.Owner.GetComponent<Enemy>().Health.IsAlive)
        {
            return;
        }

        IHittable hittableObject = other.GetComponent<IHittable>();
        if (hittableObject == null) return;

        // A shield turns the hit back on the charger, using the charger's own maximum health; a
        // cover object is hit with its own maximum health; anything else receives the damage
        // field.
        if (other.GetComponent<ShieldEffect>())
        {
            stateController.Owner.GetComponent<IHittable>().OnHit(other.gameObject, new HitEventArgs(stateController.Owner.GetComponent<Health>().Max));
        }
        else if (other.gameObject.GetComponent<CoverTest>())
        {
            hittableObject.OnHit(stateController.Owner, new HitEventArgs(other.gameObject.GetComponent<Health>().Max));
        }
        else
        {
            hittableObject.OnHit(stateController.Owner, new HitEventArgs(damage));
        }
    }
}
