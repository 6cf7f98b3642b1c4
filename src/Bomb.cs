/*
 * A projectile that explodes on its first collision. It plays a random explosion clip, hits each
 * IHittable within three quarters of radius, spawns particles, shakes the camera and destroys
 * itself 0.3 s later. Only colliders on layers in layerMask take damage, and only Normal-category
 * enemies are knocked back. Later collisions just keep the bomb stopped and kinematic.
 */
using Chronos;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;

public class Bomb : Projectile
{
    [Space(20)]
    [Header("Bomb FX")]
    public GameObject particleFX;

    [Space(20)]
    [Header("Bomb Range Indicator")]
    [SerializeField]
    private float bombRadius;
    [SerializeField]
    private GameObject m_projector;
    private float m_timer;
    Coroutine bombCoroutine;

    [Space(20)]
    [Header("Debug")]
    [SerializeField]
    private bool m_showRadius;
    [SerializeField]
    private float m_timeToExplode = 2;
    [SerializeField]
    private LayerMask m_LayerMask = 0;
    [SerializeField]
    AudioClip[] m_sfxBombExplode;

	float duration = 1;

    public LayerMask layerMask { get => m_LayerMask; set => m_LayerMask = value; }

    protected override void Start()
    {
        base.Start();
        gameObject.layer = LayerMask.NameToLayer("CollideWithGroundOnly");
    }

    protected override void Update()
    {
        base.Update();

        // An exactly zero velocity turns the body kinematic, so a resting bomb no longer responds
        // to physics.
        if (rigidbody.velocity.magnitude == 0)
        {
            rigidbody.isKinematic = true;
        }
    }
    protected override void OnCollisionEnter(Collision other)
    {
        // touchingGround is set below on every collision, so the blast runs only for the first
        // contact.
        if (!touchingGround)
        {
            Singleton<AudioMgr>.Instance.PlaySFX(m_sfxBombExplode[UnityEngine.Random.Range(0, m_sfxBombExplode.Length)]);
            // The hit radius is three quarters of radius: a radius of 4 checks a 3-unit sphere.
            Collider[] hitObjects = Physics.OverlapSphere(transform.position, radius - radius * 0.25f);

            foreach (Collider collider in hitObjects)
            {
                var hittable = collider.GetComponent<IHittable>();
                if (hittable != null)
                {
                    // Hit listeners hear about every hittable in range, before the layer filter.
                    Hit?.Invoke(collider.gameObject);
                    // Tests the collider's layer bit in the mask. A collider on layer 8 passes
                    // when bit 256 is set.
                    if ((layerMask.value & (1 << collider.gameObject.layer)) > 0)
                    { 
                        Enemy enemy = collider.gameObject.GetComponent<Enemy>();
                        // Read before OnHit, so an enemy that was already dead is not counted.
                        bool wasAlive = enemy != null && enemy.Health.IsAlive;
                        hittable.OnHit(Owner, new HitEventArgs(1));
                        // An enemy the blast kills counts toward the bomb kill achievements.
                        if (wasAlive && !enemy.Health.IsAlive)
                        {
                            Singleton<AchievementMgr>.Instance.UpdateKillAchievementProgress(AchievementType.KillWithBomb, 1);
                        }
                        if(collider.gameObject.GetComponent<Enemy>())
                        {
                            // Special and Boss enemies are not moved. Other non-Normal enemies
                            // only turn to face the blast.
                            if (collider.gameObject.GetComponent<Enemy>().EnemyStat.enemyCategory == EnemyCategory.Special)
                                continue;
                            if (collider.gameObject.GetComponent<Enemy>().EnemyStat.enemyCategory == EnemyCategory.Boss)
                                continue;

                            collider.gameObject.transform.LookAt(transform.position);
                            if (collider.gameObject.GetComponent<Enemy>().EnemyStat.enemyCategory != EnemyCategory.Normal)
                                continue;

                            // Normal enemies stop pathing and gain a RigidbodyObj if they lack
                            // one, so the impulse below can push them.
                            if (collider.GetComponent<NavMeshAgent>())
                                collider.GetComponent<NavMeshAgent>().isStopped = true;

                            RigidbodyObj body = collider.gameObject.GetComponent<RigidbodyObj>() ? collider.gameObject.GetComponent<RigidbodyObj>() : collider.gameObject.AddComponent<RigidbodyObj>();
                            if (body != null)
                            {
                                // Rotation is frozen and mass set to 20 before a force of 7000 is
                                // applied, reaching twice bombRadius with an upward modifier of 5.
                                body.GetComponent<Rigidbody>().freezeRotation = true;
                                body.GetComponent<Rigidbody>().mass = 20f; //set body mass
                                body.GetComponent<Rigidbody>().AddExplosionForce(7000f, transform.position, bombRadius * 2f, 5f);
                            }
                        }
                    }
                }
            }

            GameObject fx = Instantiate(particleFX, transform.position, Quaternion.identity);
            Destroy(fx, 2.5f);

            // The shake runs as a coroutine on the bomb, so it ends when the bomb is destroyed 0.3
            // s later.
            StartCoroutine(CameraShake.Shake(Camera.main, 0.3f, 0.030f));
            
            Destroy(gameObject, 0.3f);
        }

        this.rigidbody.velocity = Vector3.zero;
        this.rigidbody.isKinematic = true;
        touchingGround = true;

    }

    void OnDrawGizmos()
    {

    }

}
