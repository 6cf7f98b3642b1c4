/*
 * Lets the player and enemies take cover behind it until its Health runs out. Awake wires Health
 * death and two Trigger events and hides every child model; InitCover then shows one random stone
 * or wooden model and tilts the cover. The player trigger calls Movement.ToHide while the player
 * stands still inside and Unhide on exit; the enemy trigger flips the enemy Animator's IsHiding
 * and IsMoving. On death both hiders are released, debris spawns and the object is destroyed.
 */
using System.Linq;
using UnityEngine;

public class CoverTest : MonoBehaviour, IHittable
{
    public Health Health { get; private set; }

    [SerializeField] private Trigger m_trigger;
    [SerializeField] private Trigger m_enemyTrigger;
    [SerializeField] private LayerMask m_unitsFilter;
    [SerializeField] private GameObject m_debrisPrefab;
    [SerializeField] private GameObject m_woodHitPrefab;
    [SerializeField] private Transform m_modelUndestructable;
    [SerializeField] private Transform m_modelDestructable;

    private Transform m_currentModel;

    /// <summary>
    /// The player currently hiding here; it is cleared on exit and used by OnDeath to unhide them.
    /// </summary>
    private Movement player;
    /// <summary>
    /// The last enemy that stayed in the enemy trigger; OnDeath resets its IsHiding flag.
    /// </summary>
    private GameObject enemy;

    public LayerMask UnitsFilter
    {
        get
        {
            return m_unitsFilter;
        }

        set
        {
            m_unitsFilter = value;
        }
    }

    private void Awake()
    {
        Health = GetComponent<Health>();
        Health.Death += OnDeath;
        m_trigger.TriggerStayed += OnStay;
        m_trigger.TriggerExited += OnExit;

        m_enemyTrigger.TriggerStayed += OnEnemyStay;
        m_enemyTrigger.TriggerExited += OnEnemyExit;

        DisableAllModel(m_modelDestructable.Cast<Transform>().ToList());
        DisableAllModel(m_modelUndestructable.Cast<Transform>().ToList());
    }

    private void OnEnable()
    {
    }

    public void InitCover(bool isStoneCover)
    {
        var activeModel = isStoneCover ? m_modelUndestructable.Cast<Transform>().ToList() : m_modelDestructable.Cast<Transform>().ToList();
        // Integer Random.Range excludes the max, so with 3 models the index is 0, 1 or 2; an empty
        // set gives 0 and no model is shown.
        int randomModel = Random.Range(0, activeModel.Count);

        for (int i = 0; i < activeModel.Count; i++)
        {
            if (randomModel == i)
            {
                activeModel[i].gameObject.SetActive(true);
                m_currentModel = activeModel[i];
            }
        }

        // Integer Random.Range, so the yaw is a whole degree from -20 to 19.
        transform.rotation = Quaternion.Euler(new Vector3(0, Random.Range(-20, 20), 0));
    }

    private void DisableAllModel(System.Collections.Generic.List<Transform> models)
    {

        foreach (Transform t in models)
        {
            t.gameObject.SetActive(false);
        }
    }

    private void OnDeath()
    {
        if (player)
        {
            player.Unhide();
        }

        if (enemy)
        {
            enemy.GetComponent<Enemy>().Animator.SetBool("IsHiding", false);
        }

        m_trigger.gameObject.SetActive(false);
        m_enemyTrigger.gameObject.SetActive(false);
        // The debris is a child of the cover, and both are destroyed after one second.
        GameObject debris = Instantiate(m_debrisPrefab, transform.position + Vector3.up, Quaternion.identity);
        debris.transform.SetParent(transform);
        DisableAllModel(m_modelDestructable.Cast<Transform>().ToList());
        DisableAllModel(m_modelUndestructable.Cast<Transform>().ToList());
        GetComponent<Collider>().enabled = false;
        Destroy(debris.gameObject, 1.0f);
        Destroy(gameObject, 1.0f);
    }

    private void OnStay(Collider other)
    {
        // Layer mask test: bit n of the mask must be set for a collider on layer n, for example
        // layer 8 needs 256.
        if ((m_unitsFilter & (1 << other.gameObject.layer)) > 0)
        {
            if (other.isTrigger)
            {
                return;
            }

            // Cached from the first unit to stay; later stays reuse it.
            if (!player)
            {
                player = other.GetComponent<Movement>();
            }

            // Skips re-hiding while already hiding or while moving, so the player must stop inside
            // the trigger to take cover.
            if (player.IsHiding || player.IsMoving)
            {
                return;
            }

            player.transform.forward = transform.right;
            player.ToHide(this, m_trigger.GetComponent<Collider>().bounds.center);
        }
    }

    private void OnExit(Collider other)
    {
        if ((m_unitsFilter & (1 << other.gameObject.layer)) > 0)
        {
            if (other.isTrigger)
            {
                return;
            }

            player = other.GetComponent<Movement>();
            player.Unhide();
            player = null;
        }
    }

    private void OnEnemyStay(Collider other)
    {
        if((1 << other.gameObject.layer) > 0)
        {
            other.GetComponentInParent<Enemy>().Animator.SetBool("IsHiding", true);
            other.GetComponentInParent<Enemy>().Animator.SetBool("IsMoving", false);
            enemy = other.GetComponentInParent<Enemy>().gameObject;
        }
    }

    private void OnEnemyExit(Collider other)
    {
        if ((1 << other.gameObject.layer) > 0)
        {
            other.GetComponentInParent<Enemy>().Animator.SetBool("IsHiding", false);
            other.GetComponentInParent<Enemy>().Animator.SetBool("IsMoving", true);
        }
    }

    public void OnHit(GameObject hitter, HitEventArgs args)
    {
        // A zero hitPoint skips the wood-hit effect.
        Health.TakeDamage(args.damage);
        if (args.hitPoint != Vector3.zero)
        {
            CoverFX(args.hitPoint);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        ContactPoint contact = collision.contacts[0];

        CoverFX(contact.point);
    }

    private void CoverFX(Vector3 position)
    {
        // Each effect is parented to the cover and removed after one second.
        GameObject woodHit = Instantiate(m_woodHitPrefab, position, Quaternion.identity);
        woodHit.transform.SetParent(transform);

        Destroy(woodHit.gameObject, 1.0f);
    }

}
