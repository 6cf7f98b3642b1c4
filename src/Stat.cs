/*
 * Keeps a base value, which is serialized with its owner, and a runtime list of modifiers, which
 * is not. Value is recomputed from both on every read, so adding or removing a modifier takes
 * effect at once with no cache to clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tunable value with modifiers on top: Value = (BaseValue + flats) x (1 + summed percent adds)
/// x each (1 + percent mult).
/// </summary>
[Serializable]
public class Stat
{
    [SerializeField]
    private float m_baseValue;
    private readonly List<StatModifier> m_modifiers = new List<StatModifier>();

    public float BaseValue { get => m_baseValue; set => m_baseValue = value; }

    public float Value
    {
        get
        {
            float flat = 0f, percentAdd = 0f, percentMult = 1f;
            foreach (StatModifier mod in m_modifiers)
            {
                switch (mod.Type)
                {
                    case StatModType.Flat:
                        flat += mod.Value;
                        break;
                    case StatModType.PercentAdd:
                        percentAdd += mod.Value;
                        break;
                    case StatModType.PercentMult:
                        percentMult *= 1f + mod.Value;
                        break;
                }
            }
            // The order of the modifiers does not matter. For example, base 10 with Flat 5,
            // PercentAdd 0.2 and 0.3, and PercentMult 0.5 gives (10 + 5) x 1.5 x 1.5 = 33.75. With
            // no modifiers the result is the base value.
            return (m_baseValue + flat) * (1f + percentAdd) * percentMult;
        }
    }

    public Stat()
    {
    }

    public Stat(float baseValue)
    {
        m_baseValue = baseValue;
    }

    public void AddModifier(StatModifier modifier)
    {
        m_modifiers.Add(modifier);
    }

    public void RemoveAllModifiersFromSource(object source)
    {
        // Source is typed object, so this compares by reference and takes back every modifier
        // added with this same source object at once.
        m_modifiers.RemoveAll(mod => mod.Source == source);
    }
}
