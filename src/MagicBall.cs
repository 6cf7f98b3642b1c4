using UnityEngine;

/// <summary>
/// The warchief's seeking ball: flies at Speed and, for its first seconds, keeps turning toward
/// Target; after that it flies straight on, so it can be outrun.
/// </summary>
public class MagicBall : Projectile
{
    [SerializeField]
    private float m_turnRate = 3f;
    [SerializeField]
    private float m_homingTime = 2f;
    private float m_homingTimer;

    public float Speed { get; set; }
    public Transform Target { get; set; }

    /// <summary>
    /// Points the ball at its target and starts the homing time; call after Speed and Target.
    /// </summary>
    public void Init()
    {
        m_homingTimer = m_homingTime;
        if (Target != null)
        {
            transform.rotation = Quaternion.LookRotation(Target.position - transform.position);
        }
        // Moved by hand, so physics must not pull it down.
        if (rigidbody != null)
        {
            rigidbody.isKinematic = true;
        }
    }

    protected override void Update()
    {
        base.Update();

        if (m_homingTimer > 0f && Target != null)
        {
            m_homingTimer -= Time.deltaTime;
            Vector3 toTarget = Target.position - transform.position;
            if (toTarget.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(toTarget), m_turnRate * Time.deltaTime);
            }
        }

        transform.position += transform.forward * Speed * Time.deltaTime;
    }
}
