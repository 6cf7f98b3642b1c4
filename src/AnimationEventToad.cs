/*
 * Relays animation events on a toad boss to subscribed delegates and deals area damage. Animation
 * clips call OnInstant and OnInstantComplete, which invoke the matching delegates when any are
 * attached. The IsInstantEmpty and IsInstantCompleteEmpty properties report whether a handler is
 * attached. OnShockwave hits nearby IHittable colliders on the "EnemyCover" layer and raises Hit
 * before each one. OnStompEffect spawns a landing effect at the parent Enemy's position.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class AnimationEventToad : AnimationEventBoss
{
    public Action<GameObject> Hit;

    public Action InstantAttackAnimKeyed;
    public Action InstantAttackCompleteAnimKeyed;

    private float radius = 7f;

    public bool IsInstantCompleteEmpty => InstantAttackCompleteAnimKeyed == null || InstantAttackCompleteAnimKeyed.GetInvocationList().Length <= 0;

    public bool IsInstantEmpty => InstantAttackAnimKeyed == null || InstantAttackAnimKeyed.GetInvocationList().Length <= 0;

    public void OnInstant()
    {
        if (InstantAttackAnimKeyed != null)
        {
            InstantAttackAnimKeyed();
        }
    }
    public void OnInstantComplete()
    {
        if (InstantAttackCompleteAnimKeyed != null)
            InstantAttackCompleteAnimKeyed();
    }

    public void OnShockwave()
    {
        // The sphere is three quarters of the radius field: 7 - 7 * 0.25 = 5.25 units around this
        // transform.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius - radius * 0.25f);

        foreach (Collider hitCollider in hitColliders)
        {
            var hittable = hitCollider.GetComponent<IHittable>();

            // A collider needs both an IHittable component and the "EnemyCover" layer; either one
            // alone is skipped.
            if (hittable != null && hitCollider.gameObject.layer == LayerMask.NameToLayer("EnemyCover"))
            {
                if (Hit != null)
                    Hit(hitCollider.gameObject);
                // Each hit deals 5 with the parent Enemy as source, looked up again for every
                // collider.
                hittable.OnHit(GetComponentInParent<Enemy>().gameObject, new HitEventArgs(5, hitCollider.transform.position));
            }
        }
    }

    public void OnStompEffect() => Singleton<InGameEffectsMgr>.Instance.SpawnEffect(InGameEffectType.BOSS_LAND, GetComponentInParent<Enemy>().transform.position, 1f);
}
