/*
 * Spawns effect prefabs by InGameEffectType at a position: destroyed after a duration, returned
 * for the caller to manage, or created after a delay.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameEffectsMgr : Singleton<InGameEffectsMgr>
{
    /// <summary>
    /// Indexed by (int)InGameEffectType, so the list must follow the enum order.
    /// </summary>
    [SerializeField] private List<GameObject> effectList;


    public void SpawnEffect(InGameEffectType type, Vector3 targetPos, float duration)
    {
        var effect = Instantiate(effectList[(int)type], targetPos, Quaternion.identity);
        Destroy(effect, duration);
    }

    public GameObject SpawnEffect(InGameEffectType type, Vector3 targetPos)
    {
        var effect = Instantiate(effectList[(int)type], targetPos, Quaternion.identity);
        return effect;
    }
    public void SpawnEffect(InGameEffectType type, Vector3 targetPos, float duration, float delay)
    {
        // A LeanTween.cancelAll before the delay ends drops the spawn.
        LeanTween.delayedCall(delay, ()=>
        {
            var effect = Instantiate(effectList[(int)type], targetPos, Quaternion.identity);
            Destroy(effect, duration);
        });
    }
}
