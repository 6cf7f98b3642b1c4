/*
 * Damage-over-time buff: a coroutine hits the parent IHittable for m_value every 2 seconds,
 * starting 2 seconds in, so a duration of 5 lands hits near 2 and 4 seconds. RemoveBuff stops the
 * coroutine before the base destroys the object.
 */
using System.Collections;
using UnityEngine;

public class BurnEffect : BuffStats
{
    private Coroutine buffEffect;
    private float burnEveryTick = 2;

    public override void StartBuff(float duration = 1)
    {
        base.StartBuff(duration);
        buffEffect = StartCoroutine(BurnDamageCoroutine(burnEveryTick));
    }

    private IEnumerator BurnDamageCoroutine(float tickTimer)
    {
        IHittable hittable = this.GetComponentInParent<IHittable>();

        while (true)
        {
            yield return new WaitForSeconds(tickTimer);

            if (hittable != null)
            {
                hittable.OnHit(null, new HitEventArgs(m_value));
            }
        }
    }

    public override void RemoveBuff()
    {
        if (buffEffect != null)
            StopCoroutine(buffEffect);

        base.RemoveBuff();
    }
}
