/*
 * Helpers that treat a MovementBounds' Bounds as an area offset around its transform position,
 * used for clamping positions and picking random destinations.
 */
using UnityEngine;

public static class UnitHelper
{
    public static Vector3 ClampToBounds(Vector3 position, MovementBounds bounds)
    {
        Vector3 centerPosition = bounds.transform.position;
        // Only X and Z are clamped; Y passes through unchanged.
        position.x = Mathf.Clamp(position.x, (centerPosition.x + bounds.Bounds.min.x), (bounds.Bounds.max.x + centerPosition.x));
        position.z = Mathf.Clamp(position.z, (centerPosition.z + bounds.Bounds.min.z), (bounds.Bounds.max.z + centerPosition.z));
        return position;
    }

    public static Vector3 GetNextDestination(MovementBounds bounds)
    {
        float x = UnityEngine.Random.Range(bounds.Bounds.min.x, bounds.Bounds.max.x) + bounds.transform.position.x;
        float z = UnityEngine.Random.Range(bounds.Bounds.min.z, bounds.Bounds.max.z) + bounds.transform.position.z;
        // Destinations always have y = 0, so height is left to the caller.
        return new Vector3(x, 0, z);
    }
}
