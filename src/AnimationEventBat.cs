/*
 * Boss animation hooks for the bat: a shockwave that strikes nearby covers and a landing effect,
 * on top of the shared keyframe callbacks.
 */
using UnityEngine;

public class AnimationEventBat : AnimationEventBoss 
{
    public System.Action<GameObject> Hit;

    private float radius = 7f;
    public void OnShockwave()
    {
        // Radius 7 less a quarter gives 5.25 units.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, (radius - radius * 0.25f));
        foreach (var hitCollider in hitColliders)
        {
            var h = hitCollider.GetComponent<IHittable>();
            if (h != null && hitCollider.gameObject.layer == LayerMask.NameToLayer("EnemyCover"))
            {
                // Hit is raised before OnHit, so listeners see the cover first.
                if (Hit != null)
                    Hit(hitCollider.gameObject);

                h.OnHit(GetComponentInParent<Enemy>().gameObject, new HitEventArgs(5, hitCollider.transform.position));
            }
        }
    }

    public void OnStompEffect()
    {
        Singleton<InGameEffectsMgr>.Instance.SpawnEffect(InGameEffectType.BOSS_LAND, GetComponentInParent<Enemy>().transform.position, 1);
    }
}
