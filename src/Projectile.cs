using System;
using UnityEngine;

/// <summary>
/// Anything thrown or fired. It strikes the first IHittable it touches other than its owner
/// (raising Hit, handing its buff, if it carries one, to an IBuffable, then OnHit with the owner as
/// hitter) and is gone; if it meets the ground first it lies there until removed.
/// </summary>
public class Projectile : MonoBehaviour
{
    /// <summary>
    /// Size of the landing marker; a bomb's blast reaches three quarters of it.
    /// </summary>
    public float radius = 1f;

    [SerializeField]
    private int m_damage = 1;
    [SerializeField]
    private AudioClip[] m_sfxThrow;
    [SerializeField]
    private float m_lifeTime = 10f;
    [SerializeField]
    private float m_timeOnGround = 1f;
    /// <summary>
    /// The buff prefab (a StunEffect, SlowEffect, BurnEffect ...) given to what it strikes, and for how many seconds.
    /// </summary>
    [SerializeField]
    private GameObject m_buff;
    [SerializeField]
    private float m_buffDuration;

    protected Rigidbody rigidbody;
    protected bool touchingGround;
    private bool m_spent;

    /// <summary>
    /// Raised with each object struck, before it is hit.
    /// </summary>
    public Action<GameObject> Hit;

    public GameObject Owner { get; private set; }

    public AudioClip[] GetSfxThrow { get => m_sfxThrow; }

    public AudioClip GetRandomSfxThrow
    {
        get
        {
            if (m_sfxThrow == null || m_sfxThrow.Length == 0)
            {
                return null;
            }
            return m_sfxThrow[UnityEngine.Random.Range(0, m_sfxThrow.Length)];
        }
    }

    public void Initialize(GameObject owner)
    {
        Owner = owner;
    }

    /// <summary>
    /// The launch velocity that carries a body from `from` to `to` in `time` seconds under gravity.
    /// </summary>
    public static Vector3 HitTargetAtTime(Vector3 from, Vector3 to, Vector3 gravity, float time)
    {
        return (to - from) / time - gravity * (0.5f * time);
    }

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
    }

    protected virtual void Start()
    {
        // A throw that meets nothing does not stay in the scene for ever.
        Destroy(gameObject, m_lifeTime);
    }

    protected virtual void Update()
    {
        // In flight the point follows the path, so a spear lands tip first.
        if (!touchingGround && rigidbody != null && !rigidbody.isKinematic && rigidbody.velocity.sqrMagnitude > 0f)
        {
            transform.rotation = Quaternion.LookRotation(rigidbody.velocity);
        }
    }

    protected virtual void OnCollisionEnter(Collision other)
    {
        if (touchingGround || m_spent || other.gameObject == Owner)
        {
            return;
        }

        if (!Strike(other.gameObject))
        {
            // Not something to hit: the ground or a wall. It stops there and goes a moment later.
            touchingGround = true;
            if (rigidbody != null)
            {
                rigidbody.velocity = Vector3.zero;
                rigidbody.isKinematic = true;
            }
            Destroy(gameObject, m_timeOnGround);
        }
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (!touchingGround && !m_spent)
        {
            Strike(other.gameObject);
        }
    }

    /// <summary>
    /// Hits target if it is hittable and not the thrower; returns whether it did.
    /// </summary>
    private bool Strike(GameObject target)
    {
        IHittable hittable = target.GetComponent<IHittable>();
        if (hittable == null || target == Owner)
        {
            return false;
        }

        // Spent at the first hit, so two contacts in one frame do not hit twice.
        m_spent = true;
        Hit?.Invoke(target);
        IBuffable buffable = target.GetComponent<IBuffable>();
        if (m_buff != null && buffable != null)
        {
            buffable.OnBuff(m_buff, new BuffEventArgs(m_buffDuration));
        }
        hittable.OnHit(Owner, new HitEventArgs(m_damage, transform.position));
        Destroy(gameObject);
        return true;
    }
}
