using UnityEngine;

/// <summary>
/// The mounted gun of the Rambo power-up: while it is enabled it turns to the nearest living enemy
/// of the tile and fires at it every m_fireInterval seconds, each shot a hit from the player.
/// </summary>
public class Gatling : MonoBehaviour
{
    [SerializeField]
    private float m_fireInterval = 0.25f;
    [SerializeField]
    private int m_damage = 1;
    [SerializeField]
    private AudioClip m_sfxFire;
    private float m_fireTimer;

    private void Update()
    {
        m_fireTimer += Time.deltaTime;
        if (m_fireTimer < m_fireInterval)
        {
            return;
        }
        m_fireTimer = 0f;

        Enemy target = NearestEnemy();
        if (target == null)
        {
            return;
        }

        transform.LookAt(new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z));
        if (m_sfxFire != null)
        {
            Singleton<AudioMgr>.Instance.PlaySFX(m_sfxFire);
        }

        IHittable hittable = target.GetComponent<IHittable>();
        if (hittable != null)
        {
            hittable.OnHit(Singleton<GameController>.Instance.Player, new HitEventArgs(m_damage, target.transform.position));
        }
    }

    private Enemy NearestEnemy()
    {
        Enemy nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (Enemy enemy in Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile)
        {
            if (enemy == null || !enemy.Health.IsAlive)
            {
                continue;
            }
            float distance = Vector3.Distance(transform.position, enemy.transform.position);
            if (distance < nearestDistance)
            {
                nearest = enemy;
                nearestDistance = distance;
            }
        }
        return nearest;
    }
}
