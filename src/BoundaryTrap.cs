/*
 * Same push-back as BoundaryCollider without the knockback call: a collider with both IHittable
 * and Player takes 1 hit, faces the world point (1, 0, 0) and slides 1.5 units down local X in
 * 0.05 seconds.
 */
using UnityEngine;

public class BoundaryTrap : MonoBehaviour
{
    [SerializeField]
    private Trigger m_trigger;

    private void Start()
    {
        m_trigger.TriggerEntered += (a) => { CheckIfCollidedWithPlayer(a); };
    }

    private void Update()
    {
    }

    private void CheckIfCollidedWithPlayer(Collider other)
    {
        IHittable hittable = other.GetComponent<IHittable>();
        Player player = other.GetComponent<Player>();

        if (hittable != null && player != null)
        {
            hittable.OnHit(gameObject, new HitEventArgs(1));
            other.gameObject.transform.LookAt(Vector3.right);
            Vector3 boost = other.transform.localPosition;
            LeanTween.moveLocalX(other.gameObject, boost.x - 1.5f, 0.05f);
        }
    }
}
