using UnityEngine;

/// <summary>
/// The shield bubble of the Shield power-up: keeps to its Target (the player) until removed.
/// </summary>
public class ShieldObj : MonoBehaviour
{
    public Transform Target { get; set; }

    private void LateUpdate()
    {
        if (Target != null)
        {
            transform.position = Target.position;
        }
    }
}
