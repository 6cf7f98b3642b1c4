using UnityEngine;

/// <summary>
/// The toad's tongue: a collider switched on during the tongue attack that keeps to
/// TransformParent (the mouth) and hurts the player it touches.
/// </summary>
public class Tongue : MonoBehaviour
{
    [SerializeField]
    private int m_damage = 1;

    public Transform TransformParent { get; set; }

    private void LateUpdate()
    {
        if (TransformParent != null)
        {
            transform.SetPositionAndRotation(TransformParent.position, TransformParent.rotation);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Player player = other.GetComponent<Player>();
        if (player != null)
        {
            Enemy toad = TransformParent != null ? TransformParent.GetComponentInParent<Enemy>() : null;
            player.OnHit(toad != null ? toad.gameObject : null, new HitEventArgs(m_damage, other.transform.position));
        }
    }
}
