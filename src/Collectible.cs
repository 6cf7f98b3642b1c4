using UnityEngine;

/// <summary>
/// Something the player picks up: Picker calls Pickup when the player touches it. An absorbable
/// one, such as the seashells a chest throws out, flies to the player after a short wait and is
/// picked up on reaching them.
/// </summary>
public class Collectible : MonoBehaviour, IPickable
{
    [HideInInspector] public bool isAbsorbable;

    [SerializeField] private float m_absorbDelay = 0.5f;
    [SerializeField] private float m_absorbSpeed = 12f;
    [SerializeField] private float m_absorbReach = 0.5f;

    private float m_absorbTimer;

    protected virtual void Update()
    {
        if (isAbsorbable)
        {
            Absorb();
        }
    }

    /// <summary>
    /// Taken by the player: removed from the field. Subclasses give what they hold first.
    /// </summary>
    public virtual void Pickup(GameObject picker)
    {
        if (picker.GetComponent<Player>())
        {
            Destroy(gameObject);
        }
    }

    private void Absorb()
    {
        // The wait lets the item finish flying out before it is drawn in.
        if (m_absorbTimer < m_absorbDelay)
        {
            m_absorbTimer += Time.deltaTime;
            return;
        }

        GameObject player = Singleton<GameController>.Instance.Player;
        if (player == null || !player.activeInHierarchy)
            return;

        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.isKinematic = true;
        }

        Vector3 toPlayer = player.transform.position - transform.position;
        float step = m_absorbSpeed * Time.deltaTime;

        if (toPlayer.magnitude <= Mathf.Max(step, m_absorbReach))
        {
            isAbsorbable = false;
            Pickup(player);
        }
        else
        {
            transform.position += toPlayer.normalized * step;
        }
    }
}
