/*
 * Hands out copies of a prefab and takes them back. Each prefab has a list of containers in
 * s_pools, and s_spawned maps every copy made back to its container, so ReleaseObject can find a
 * copy's container from the copy alone. SpawnObject first drops containers whose copy was
 * destroyed elsewhere. It then reuses one whose Used flag is clear, or instantiates a new one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out copies of prefabs, reusing a released copy of the same prefab before making a new
/// one. ReleaseObject switches a copy off and frees it; copies destroyed elsewhere drop out.
/// </summary>
public static class PoolManager
{
    private static readonly Dictionary<GameObject, List<ObjectPoolContainer<GameObject>>> s_pools = new Dictionary<GameObject, List<ObjectPoolContainer<GameObject>>>();
    /// <summary>
    /// Filled only when a copy is instantiated here, so an object made outside this class is never
    /// in it and ReleaseObject refuses it.
    /// </summary>
    private static readonly Dictionary<GameObject, ObjectPoolContainer<GameObject>> s_spawned = new Dictionary<GameObject, ObjectPoolContainer<GameObject>>();

    public static GameObject SpawnObject(GameObject prefab)
    {
        // With no pose given, the copy takes the pose stored on the prefab's own transform.
        return SpawnObject(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    public static GameObject SpawnObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (!s_pools.TryGetValue(prefab, out List<ObjectPoolContainer<GameObject>> pool))
        {
            pool = new List<ObjectPoolContainer<GameObject>>();
            s_pools.Add(prefab, pool);
        }

        // FindAll returns a separate list, so removing from pool inside this loop does not disturb
        // the iteration.
        foreach (ObjectPoolContainer<GameObject> destroyed in pool.FindAll(container => container.Item == null))
        {
            s_spawned.Remove(destroyed.Item);
            pool.Remove(destroyed);
        }
        ObjectPoolContainer<GameObject> free = pool.Find(container => !container.Used);
        if (free == null)
        {
            free = new ObjectPoolContainer<GameObject>();
            free.Item = Object.Instantiate(prefab, position, rotation);
            pool.Add(free);
            s_spawned[free.Item] = free;
        }
        else
        {
            // A reused copy is moved before it is switched on, so it never shows at the pose it
            // was released at.
            free.Item.transform.SetPositionAndRotation(position, rotation);
            free.Item.SetActive(true);
        }

        free.Consume();
        return free.Item;
    }

    public static void ReleaseObject(GameObject obj)
    {
        if (!s_spawned.TryGetValue(obj, out ObjectPoolContainer<GameObject> container))
        {
            // The object is left active and untouched.
            Debug.LogWarning("PoolManager: " + obj.name + " did not come from a pool");
            return;
        }

        obj.SetActive(false);
        container.Release();
    }
}
