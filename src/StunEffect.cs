/*
 * Starts and ends a stun buff through the BuffStats base class, passing the duration on unchanged.
 */
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

public class StunEffect : BuffStats
{
    public override void StartBuff(float duration = 1.0F)
    {
        base.StartBuff(duration);
        if (GetComponentInParent<Enemy>())
        {

        }
    }

    public override void RemoveBuff()
    {
        if (GetComponentInParent<Enemy>())
        {

        }
        base.RemoveBuff();
    }
}
