using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the buffs on a unit. A buff is a copy of a prefab carrying a BuffStats (a StunEffect,
/// SlowEffect, BurnEffect ...) placed under the buff parent; a buff of a kind already running
/// restarts its timer instead of stacking.
/// </summary>
public class BuffHandler : MonoBehaviour
{
    [SerializeField]
    private Transform m_buffParent;
    private List<BuffStats> m_buffList = new List<BuffStats>();

    public void ApplyBuff(GameObject buffObject, BuffEventArgs args)
    {
        BuffStats buffPrefab = buffObject.GetComponent<BuffStats>();
        if (buffPrefab == null)
        {
            return;
        }

        BuffStats running = m_buffList.Find(b => b != null && b.GetType() == buffPrefab.GetType());
        if (running != null)
        {
            running.ResetBuff(args.duration);
            return;
        }

        GameObject buff = Instantiate(buffObject, m_buffParent != null ? m_buffParent : transform);
        buff.transform.localPosition = Vector3.zero;
        BuffStats buffStats = buff.GetComponent<BuffStats>();
        m_buffList.Add(buffStats);
        buffStats.StartBuff(args.duration);
    }

    public void RemoveBuffList(BuffStats buff)
    {
        m_buffList.Remove(buff);
    }
}
