using UnityEngine;

/// <summary>
/// The bat's sonic wave, sent from each wing in a sweep: flies straight ahead at Speed, striking
/// what it meets.
/// </summary>
public class SonicWave : Projectile
{
    public float Speed { get; set; }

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
    }
}
