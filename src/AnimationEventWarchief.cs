/*
 * Relays animation events on a warchief boss: a staff sound, a shockwave and two summon delegates.
 * OnShockwave damages IHittable colliders on the "EnemyCover" layer within 5.25 units and raises
 * Hit before each one. OnSummon and OnSummonCharger invoke their delegates when attached, and the
 * Is...Empty properties report whether any handler is attached.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class AnimationEventWarchief : AnimationEventBoss
{
    public Action<GameObject> Hit;

    public Action SummonAnimKeyed;
    public Action SummonChargerAnimKeyed;

    private float radius = 7f;

    [SerializeField]
    private AudioClip m_sfxStaff;

    public void OnStaffHit() => Singleton<AudioMgr>.Instance.PlaySFX(m_sfxStaff);

    public void OnShockwave()
    {
        // Radius 7 scaled by 0.75 gives a 5.25 unit sphere.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius - radius * 0.25f);

        foreach (Collider hitCollider in hitColliders)
        {
            var hittable = hitCollider.GetComponent<IHittable>();

            if (hittable != null && hitCollider.gameObject.layer == LayerMask.NameToLayer("EnemyCover"))
            {
                if (Hit != null)
                    Hit(hitCollider.gameObject);
                // Damage 5 per collider, sourced from the parent Enemy.
                hittable.OnHit(GetComponentInParent<Enemy>().gameObject, new HitEventArgs(5, hitCollider.transform.position));
            }
        }
    }

    public bool IsSummonEmpty => SummonAnimKeyed == null || SummonAnimKeyed.GetInvocationList().Length <= 0;

    public void OnSummon()
    {
        if (SummonAnimKeyed != null)
        {
            SummonAnimKeyed();
        }
    }

    public bool IsSummonChargerEmpty => SummonChargerAnimKeyed == null || SummonChargerAnimKeyed.GetInvocationList().Length <= 0;

    public void OnSummonCharger()
    {
        if (SummonChargerAnimKeyed != null)
            SummonChargerAnimKeyed();
    }
}
