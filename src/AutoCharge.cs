/*
 * Drives a charging enemy. AnimationPreps, run from Start, shows a blinking lane indicator and an
 * exclamation mark, and schedules the charge by timer or, for insta chargers, by the end of the
 * first blink. OnChargeTimeComplete then subscribes movement and camera checks to two delegates
 * that Update invokes each frame. The charger is destroyed once it has entered and then left the
 * camera view. Trigger contact goes through SendDamage, which may call KillCharger instead.
 */
using Chronos;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class AutoCharge : MonoBehaviour
{
    [SerializeField]
    private int damage;
    [SerializeField]
    private Animator m_animator;
    [SerializeField]
    private float m_chargingTime;
    [SerializeField]
    private float m_chargeRadius;
    [SerializeField]
    private float m_moveSpeed;
    [SerializeField]
    private bool isInstaCharge;

    public GameObject dashEffect;
    public GameObject attentionMarker;
    public Trigger damageTrigger;
    public GameObject laneIndicator;

    [SerializeField]
    private AudioSource m_audioSource;
    [SerializeField]
    private AudioClip[] m_sfxClips;

    [SerializeField]
    private Transform exclamationAnchor;
    [SerializeField]
    private Transform dashFxAnchor;

    GameObject m_spawnedDashIndicator;

    /// <summary>
    /// Per-frame delegates invoked by Update. Both stay null until OnChargeTimeComplete subscribes
    /// to them, so nothing moves or is culled before the charge.
    /// </summary>
    UnityAction uMove;
    UnityAction uLife;
    bool m_isDead = false;


    void Start()
    {
        m_audioSource.volume = Singleton<AudioMgr>.Instance.SFXvolume / 100;
        Singleton<AudioMgr>.Instance.AddToAudioSourceList(m_audioSource);
        AnimationPreps();
    }
    void Movement()
    {
        // Moves along negative x, scaled by the Chronos "Enemy" clock. With m_moveSpeed 5 and
        // timeScale 0.5 at 60 fps, one frame moves about 0.042 units.
        if(!m_isDead)
            transform.position += Vector3.left * Time.deltaTime * m_moveSpeed * Timekeeper.instance.Clock("Enemy").timeScale;
    }
    /// <summary>
    /// Waits for the damage collider's bounds to first intersect the main camera's frustum, then
    /// swaps itself for the exit check. A delegate's invocation list is fixed when it is invoked,
    /// so these uLife changes take effect from the next Update.
    /// </summary>
    void CheckChargerIfSeenByCamera()
    {
        if(GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(Camera.main), damageTrigger.Collider.bounds))
        {
            uLife += CheckChargerIfOutOfCamera;
            uLife -= CheckChargerIfSeenByCamera;
            CheckChargerIfOutOfCamera();
        }
    }
    void CheckChargerIfOutOfCamera()
    {
        // Destroys the charger once its collider bounds leave the frustum, so it is culled only
        // after it has been on screen.
        if(!GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(Camera.main), damageTrigger.Collider.bounds))
        {
            uLife -= CheckChargerIfOutOfCamera;
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Clears both delegates so movement and camera checks stop. It sets Dead on the child animator
    /// and removes the object three seconds later.
    /// </summary>
    public void KillCharger()
    {
        uLife = null;
        uMove = null;
        GetComponentInChildren<Animator>().SetBool("Dead", true);
        m_isDead = true;
        Destroy(m_spawnedDashIndicator);
        Destroy(gameObject, 3);
    }
    void OnEnable()
    {

    }
    void OnDisable()
    {
        if (m_audioSource != null)
        {
            Singleton<AudioMgr>.Instance.RemoveAudioSourceFromList(m_audioSource);
        }
        // Cancels pending delayedCalls so their callbacks do not run on a disabled or destroyed
        // object; the indicator's alpha tweens are the indicator's own.
        LeanTween.cancel(this.gameObject);
    }
    void OnDestroy()
    {
        if (m_audioSource != null)
        {
            Singleton<AudioMgr>.Instance.RemoveAudioSourceFromList(m_audioSource);
        }
        LeanTween.cancel(this.gameObject);
    }

    /// <summary>
    /// index must be within m_sfxClips. Clip 0 is played on the insta path and clip 1 when the
    /// charge starts.
    /// </summary>
    public void PlaySfx(int index)
    {
        m_audioSource.clip = m_sfxClips[index];
        m_audioSource.Play();
    }

    void AnimationPreps()
    {
        transform.rotation = Quaternion.LookRotation(Vector3.left);
        damageTrigger.Collider.isTrigger = true;
        damageTrigger.enabled = false;
        damageTrigger.TriggerEntered += (Collider collider) =>
        {
            SendDamage(collider);
        };
        // A normal charger charges after m_chargingTime. An insta charger instead fixes
        // m_chargingTime at 1 and charges when its indicator's first blink ends.
        if(!isInstaCharge)
            LeanTween.delayedCall(gameObject, m_chargingTime, ()=> {
                OnChargeTimeComplete();
            });
        else
        {
            PlaySfx(0);
            m_chargingTime = 1;
        }

        // Only the normal charger's indicator is parented to it; the insta indicator stays put in
        // the world.
        var indicator = isInstaCharge ? Instantiate(laneIndicator, transform.position, Quaternion.LookRotation(Vector3.down)) 
                : Instantiate(laneIndicator, transform.position, Quaternion.LookRotation(Vector3.down), transform);
        indicator.transform.position = new Vector3(indicator.transform.position.x, .1f, indicator.transform.position.z);

        if(!isInstaCharge)
            Singleton<EventMgr>.Instance.SpawnExclamationMark(indicator.transform.position.z);
        else
            Singleton<EventMgr>.Instance.SpawnExclamationMark(exclamationAnchor.position);

        // Each fade lasts m_chargingTime * 0.6 / 6, which is 0.1 s for an insta charger. A normal
        // charger follows with a blink at half that length before the indicator is destroyed.
        LeanTween.alpha(indicator.gameObject, 0f, m_chargingTime * 0.6f / 6).setLoopPingPong(3).setOnComplete(() =>
        {
            if (!isInstaCharge)
            {
                LeanTween.alpha(indicator.gameObject, 0f, m_chargingTime * 0.3f / 6).setLoopPingPong(3).setOnComplete(() =>
                {
                    Destroy(indicator.gameObject);
                });
            }
            else
            {
                // The insta indicator is not this object's child, so its tween outlives a charger
                // destroyed in the meantime; that charger does not charge.
                if (this != null)
                {
                    OnChargeTimeComplete();
                }
                Destroy(indicator.gameObject);
            }
        });

        LeanTween.delayedCall(gameObject, 0.3f, () =>
        {
            m_animator.SetTrigger("Charge");
        });
    }
    void OnChargeTimeComplete()
    {
        if (m_audioSource != null)
        {
            PlaySfx(1);
        }
        m_animator.SetTrigger("MoveForward");
        uMove += Movement;
        uLife += CheckChargerIfSeenByCamera;
        // The damage trigger is disabled here too, so it is never enabled.
        damageTrigger.enabled = false;
        m_spawnedDashIndicator = Instantiate(dashEffect, dashFxAnchor.position, transform.rotation, transform);


    }

    void Update()
    {
        uMove?.Invoke();
        uLife?.Invoke();
    }
    /// <summary>
    /// Order matters. A shield, or a Movement that is mounted, kills the charger without dealing
    /// damage. Otherwise a target with CoverTest takes damage equal to its Health's Max, and any
    /// other hittable takes the serialized damage.
    /// </summary>
    void SendDamage(Collider other)
    {
        var hittable = other.GetComponent<IHittable>();
        if (hittable == null) return;
        
        if (other.GetComponent<ShieldEffect>())
        {
            KillCharger();
            return;
        }
        if (other.GetComponent<Movement>() && other.GetComponent<Movement>().IsMounted)
        {
            KillCharger();
            return;
        }

        if (other.gameObject.GetComponent<CoverTest>() != null)
            hittable.OnHit(gameObject, new HitEventArgs(other.gameObject.GetComponent<Health>().Max));
        else
            hittable.OnHit(gameObject, new HitEventArgs(damage));

    }
}
