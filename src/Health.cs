using System;
using UnityEngine;

/// <summary>
/// Hit points of a unit, cover or chest. Damage is refused while dead, Invulnerable or Durable;
/// a hit raises Damaged and UpdateHP, and the hit that empties it raises Death once.
/// </summary>
public class Health : MonoBehaviour
{
    [SerializeField]
    private int m_max = 3;
    [SerializeField]
    private int m_current = 3;
    [SerializeField]
    private bool m_invulnerable;
    [SerializeField]
    private bool m_durable;
    [SerializeField]
    private AudioClip[] m_sfxDeath;

    public int Max { get => m_max; set => m_max = value; }
    public int Current { get => m_current; set => m_current = value; }
    public bool IsAlive { get => m_current > 0; }
    public bool Invulnerable { get => m_invulnerable; set => m_invulnerable = value; }
    public bool Durable { get => m_durable; set => m_durable = value; }

    /// <summary>
    /// Health taken by the last hit, at most what was left.
    /// </summary>
    public int DamageRecieved { get; private set; }

    /// <summary>
    /// Who dealt the killing hit; null when it came from no one (a burn, a fall, the game itself).
    /// </summary>
    public GameObject Killer { get; private set; }

    public event EventHandler<DamagedEventArgs> Damaged;
    public event Action Death;
    public event Action<int> Healed;
    public event Action UpdateHP;

    public void TakeDamage(int damage, GameObject killer = null)
    {
        if (!IsAlive || m_invulnerable || m_durable || damage <= 0)
        {
            return;
        }

        DamageRecieved = damage < m_current ? damage : m_current;
        m_current -= DamageRecieved;

        Damaged?.Invoke(this, new DamagedEventArgs(DamageRecieved));
        UpdateHP?.Invoke();

        if (m_current <= 0)
        {
            Killer = killer;
            if (m_sfxDeath != null && m_sfxDeath.Length > 0)
            {
                Singleton<AudioMgr>.Instance.PlaySFX(m_sfxDeath[UnityEngine.Random.Range(0, m_sfxDeath.Length)]);
            }
            Death?.Invoke();
        }
    }

    /// <summary>
    /// Also brings a dead unit back (a revive); health never goes above Max.
    /// </summary>
    public void TakeHeal(int heal)
    {
        m_current = m_current + heal < m_max ? m_current + heal : m_max;
        Healed?.Invoke(heal);
    }

    /// <summary>
    /// Sets a new maximum and fills health up to it.
    /// </summary>
    public void UpdateMaxHP(int max)
    {
        m_max = max;
        m_current = max;
    }

    public void ClearDeathSFX()
    {
        m_sfxDeath = null;
    }
}
