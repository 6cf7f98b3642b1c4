/*
 * Gorilla boss keyframe hooks: camera shakes of set or keyed strength, a shockwave that shakes the
 * camera then strikes nearby covers, and a landing effect at the enemy's position.
 */
using UnityEngine;

public class AnimationEventGorilla : AnimationEventBoss 
{
    public System.Action<GameObject> Hit;

    private float radius = 7f;
    #region Animation
    public void OnShakeKey(float duration)
    {
        // The third argument is the shake strength, as OnFootsteps shows; this key uses 0.1, the
        // low-intensity one 0.05.
        StartCoroutine(CameraShake.Shake(Camera.main, duration, 0.1f));
    }

    public void OnShakeLowIntensityKey(float duration)
    {
        StartCoroutine(CameraShake.Shake(Camera.main, duration, 0.05f));
    }

    public void OnFootsteps(float intensity)
    {
        StartCoroutine(CameraShake.Shake(Camera.main, 0.1f, intensity));

    }
    
    public void OnShockwave()
    {
        StartCoroutine(CameraShake.Shake(Camera.main, 0.2f, 0.3f));

        // Reaches 5.25 units: 7 minus 7 × 0.25.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, (radius - radius * 0.25f));
        foreach (var hitCollider in hitColliders)
        {
            var h = hitCollider.GetComponent<IHittable>();
            if (h != null && hitCollider.gameObject.layer == LayerMask.NameToLayer("EnemyCover"))
            {
                if (Hit != null)
                    Hit(hitCollider.gameObject);

                // Needs an Enemy on this object or a parent; that same owner is reported for every
                // cover struck.
                h.OnHit(GetComponentInParent<Enemy>().gameObject, new HitEventArgs(5, hitCollider.transform.position));
            }
        }
    }

    public void OnStompEffect()
    {
        Singleton<InGameEffectsMgr>.Instance.SpawnEffect(InGameEffectType.BOSS_LAND, GetComponentInParent<Enemy>().transform.position,1);
    }
    #endregion
}
