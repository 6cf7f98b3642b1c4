using UnityEngine;

/// <summary>
/// Put on every projectile the player throws: each boss it strikes counts the hit toward the
/// boss's flinch (DamagedBoss.OnHitBoss).
/// </summary>
public class PlayerSpearHitCallback : MonoBehaviour
{
    private void Awake()
    {
        Projectile projectile = GetComponent<Projectile>();
        if (projectile != null)
        {
            projectile.Hit += OnHit;
        }
    }

    private void OnHit(GameObject target)
    {
        DamagedBoss damagedBoss = target.GetComponentInChildren<DamagedBoss>(true);
        if (damagedBoss != null)
        {
            damagedBoss.OnHitBoss();
        }
    }
}
