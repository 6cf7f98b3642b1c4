/*
 * Static spawning helpers that snap an object onto the surface below it, instantiate random
 * prefabs at given transforms, and draw a random vector within a box.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SpawnHelper
{
    public static void MoveObjectToSurface(GameObject gameobject, float raycastDistance, LayerMask filter, bool addExtentLength)
    {
        Transform objTransform = gameobject.transform;
        // The ray starts raycastDistance above the object and is cast down at most 100 units
        // against the filter layers, ignoring triggers.
        Vector3 rayOrigin = objTransform.position + (Vector3.up * raycastDistance);
        RaycastHit hit;
        if (!Physics.Raycast(rayOrigin, Vector3.down, out hit, 100, filter, QueryTriggerInteraction.Ignore))
        {
            Debug.LogError("Placement for" + gameobject.name + " not in ground!");
        }
        float yValue = hit.point.y;
        // Adding the collider's half-height rests a centred collider on the surface, e.g. a hit at
        // y = 2 with extents.y = 0.5 gives y = 2.5.
        if (addExtentLength)
        {
            yValue += gameobject.GetComponent<Collider>().bounds.extents.y;
        }
        gameobject.transform.position = new Vector3(objTransform.position.x, yValue, objTransform.position.z);
    }

    public static List<GameObject> SpawnObjects<T>(T[] prefabs, Transform[] positions, bool isPooled, Transform parent = null) where T : MonoBehaviour
    {
        List<GameObject> spawnedObjs = new List<GameObject>();
        foreach (var transform in positions)
        {
            // Each position gets its own random prefab. The int Random.Range excludes its max, so
            // every index can be chosen.
            var item = prefabs[UnityEngine.Random.Range(0, prefabs.Length)];
            var obj = MonoBehaviour.Instantiate(item.gameObject, transform.position, transform.rotation);
            // SetParent keeps the world placement, and a null parent leaves the object at the
            // scene root.
            obj.GetComponent<Transform>().SetParent(parent);

            spawnedObjs.Add(obj);
        }
        return spawnedObjs;
    }

    public static Vector3 RandomVectorRange(Vector3 min, Vector3 max)
    {
        return new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
    }
}
