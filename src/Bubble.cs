using UnityEngine;

/// <summary>
/// The toad's bubble: drifts straight ahead at Speed and grows by ScaleIncrement every second,
/// striking what it meets.
/// </summary>
public class Bubble : Projectile
{
    public float Speed { get; set; }
    public float ScaleIncrement { get; set; }

    protected override void Start()
    {
        base.Start();
        // Moved by hand, so physics must not pull it down.
        if (rigidbody != null)
        {
            rigidbody.isKinematic = true;
        }
    }

    protected override void Update()
    {
        base.Update();
        transform.position += transform.forward * Speed * Time.deltaTime;
        transform.localScale += Vector3.one * ScaleIncrement * Time.deltaTime;
    }
}
