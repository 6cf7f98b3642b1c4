using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives a tiki a chance of throwing a special spear: each throw rolls the listed spears in order
/// and the first that comes up is thrown; otherwise the usual spear.
/// </summary>
[RequireComponent(typeof(Shooter))]
public class ChanceProjectile : MonoBehaviour
{
    [Serializable]
    public class SpearChance
    {
        public GameObject spear;
        [Range(0f, 1f)]
        public float chance;
    }

    [SerializeField]
    private GameObject m_defaultSpear;
    [SerializeField]
    private List<SpearChance> m_spearChances = new List<SpearChance>();

    private void Awake()
    {
        // The shooter's own spear is the usual one unless another is set.
        if (m_defaultSpear == null)
        {
            m_defaultSpear = GetComponent<Shooter>().ProjectilePrefab;
        }
    }

    public GameObject ChanceSpear()
    {
        foreach (SpearChance spearChance in m_spearChances)
        {
            if (spearChance.spear != null && RandomHelper.Chance(spearChance.chance))
            {
                return spearChance.spear;
            }
        }
        return m_defaultSpear;
    }
}
