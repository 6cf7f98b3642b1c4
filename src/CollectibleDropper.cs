using UnityEngine;

/// <summary>
/// Scatters seashells (or the item set here) where its unit dies, once, if HasDrop is still set;
/// a unit without Health drops when TryDrop is called.
/// </summary>
public class CollectibleDropper : MonoBehaviour
{
    [SerializeField]
    private bool m_hasDrop = true;
    [SerializeField]
    private Collectible m_dropItem;
    [SerializeField]
    private int m_dropCount = 3;
    [SerializeField, Range(0f, 1f)]
    private float m_dropChance = 1f;
    [SerializeField]
    private float m_dropForce = 6f;

    public bool HasDrop { get => m_hasDrop; set => m_hasDrop = value; }

    private void Awake()
    {
        Health health = GetComponent<Health>();
        if (health != null)
        {
            health.Death += TryDrop;
        }
    }

    public void TryDrop()
    {
        if (!m_hasDrop)
        {
            return;
        }
        m_hasDrop = false;

        if (m_dropChance < 1f && !RandomHelper.Chance(m_dropChance))
        {
            return;
        }

        Collectible item = m_dropItem != null ? m_dropItem : Singleton<ItemMgr>.Instance.m_seashellItem;
        for (int i = 0; i < m_dropCount; i++)
        {
            Collectible drop = Instantiate(item, transform.position + Vector3.up, Quaternion.identity);
            drop.transform.SetParent(Singleton<PowerUpMgr>.Instance.PowerUpParent);
            drop.isAbsorbable = true;

            // Thrown up and out a little, each its own way.
            Rigidbody body = drop.GetComponent<Rigidbody>();
            if (body != null)
            {
                Vector3 force = new Vector3(Random.Range(-0.5f, 0.5f), 1f, Random.Range(-0.5f, 0.5f));
                body.AddForce(force * m_dropForce, ForceMode.Impulse);
            }

            if (drop is SeaShell)
            {
                Singleton<ItemMgr>.Instance.SetCoinColor(drop.gameObject);
            }
        }
    }
}
