using System;
using UnityEngine;

/// <summary>
/// A hit handed to IHittable.OnHit: the damage and where it landed (the origin when not given).
/// </summary>
public class HitEventArgs : EventArgs
{
    public int damage;
    public Vector3 hitPoint;

    public HitEventArgs(int damage) : this(damage, Vector3.zero)
    {
    }

    public HitEventArgs(int damage, Vector3 hitPoint)
    {
        this.damage = damage;
        this.hitPoint = hitPoint;
    }
}
