using UnityEngine;

/// <summary>
/// A summoning spark: flies to its target and is gone on arrival. If the target is a summon marker
/// (layer "ParticlleCollidable" with a CollidableSummon), it calls the minion up there and the
/// marker is used up.
/// </summary>
public class ParticleAbsorb : MonoBehaviour
{
    public Transform target;

    [SerializeField]
    private float m_speed = 8f;
    [SerializeField]
    private float m_reachDistance = 0.1f;

    private void Update()
    {
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }

        Vector3 toTarget = target.position - transform.position;
        float step = m_speed * Time.deltaTime;
        if (toTarget.magnitude <= step + m_reachDistance)
        {
            transform.position = target.position;
            Reach();
            return;
        }
        transform.position += toTarget.normalized * step;
    }

    private void Reach()
    {
        if (target.gameObject.layer == LayerMask.NameToLayer("ParticlleCollidable"))
        {
            CollidableSummon summon = target.GetComponent<CollidableSummon>();
            if (summon != null)
            {
                summon.SummonEnemy(target.position);
                Destroy(target.gameObject);
            }
        }
        Destroy(gameObject);
    }
}
