/*
 * Serializable record of one grid cell: its world position, its grid coordinates, the unit on it
 * and an optional plane object.
 */
using System;
using UnityEngine;

[Serializable]
public class GridData
{
    public Vector3 pos;
    public Vector2 coordinates;
    public GameObject unit;
    public GameObject plane;

    public GridData(Vector3 pos, GameObject unit, Vector2 coordinates)
    {
        this.pos = pos;
        this.unit = unit;
        this.coordinates = coordinates;
    }

    /// <summary>
    /// Same as the constructor above, but also sets plane; the other form leaves it null.
    /// </summary>
    public GridData(Vector3 pos, GameObject unit, Vector2 coordinates, GameObject plane)
    {
        this.pos = pos;
        this.unit = unit;
        this.coordinates = coordinates;
        this.plane = plane;
    }
}
