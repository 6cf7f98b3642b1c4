/*
 * Abstract base for companion units. Awake caches the colliders and Stats, and subclasses supply
 * SetTransitions. The target helpers read the EnemySpawner's list of enemies in the current tile.
 */
using UnityEngine;

[RequireComponent(typeof(Stats))]
public abstract class Companion : Unit
{
    protected StateMachine stateMachine;

    public Collider[] Colliders { get; protected set; }

    public int ShotFired { get; set; }

    /// <summary>
    /// Subclasses that override Awake must call this one to get Colliders and stats.
    /// </summary>
    protected virtual void Awake()
    {
        Colliders = GetComponents<Collider>();
        stats = GetComponent<Stats>();

    }
    protected abstract void SetTransitions();

    public void DefaultRotation()
    {
        Quaternion fixedRotation = Quaternion.Euler(0f, -90f, 0f);
        transform.rotation = fixedRotation;
    }
    
    public void ApplyPresetStats(MinionData mData)
    {
    }

    public void OnDeath()
    {
    }

    public Transform GetRandomTarget
    {
        get
        {
            int targetIndex = 0;
            // Random.Range with ints excludes the upper bound, so with 3 enemies the index is 1 or
            // 2 and index 0 is never picked. With one enemy the index is 0. With none, the indexer
            // below fails, so check HasAvailableTarget first.
            if (Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile.Count > 1)
            {
                targetIndex = Random.Range(1, Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile.Count);
            }
            else
            {
                targetIndex = 0;
            }
            return Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile[targetIndex].transform;
        }
    }

    public bool HasAvailableTarget => Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile.Count > 0;
}
