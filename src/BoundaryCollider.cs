/*
 * Punishes a player that enters the linked Trigger: knocks it back, deals 1 hit, turns it toward
 * the world point (1, 0, 0) and tweens it 1.5 units down local X over 0.05 seconds. Colliders
 * without Player are ignored.
 */
using UnityEngine;

public class BoundaryCollider : MonoBehaviour
{
    [SerializeField]
    private Trigger m_trigger;

    private void Start()
    {
        m_trigger.TriggerEntered += (a) => { Damage(a); };
    }

    private void Update()
    {
    }

    private void Damage(Collider other)
    {
        IHittable hittable = other.GetComponent<IHittable>();
        Player player = other.GetComponent<Player>();

        if (player != null)
        {
            // Assumes the player also carries IHittable and Movement, since neither is
            // null-checked here.
            Movement movement = other.GetComponent<Movement>();
            movement.KnockBack();
            hittable.OnHit(gameObject, new HitEventArgs(1));
            other.transform.LookAt(Vector3.right);
            Vector3 boost = other.transform.localPosition;
            LeanTween.moveLocalX(other.gameObject, boost.x - 1.5f, 0.05f);
        }
    }
}
