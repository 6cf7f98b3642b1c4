/*
 * Exposes a serialized Bounds and can switch each direct child's collider on or off together;
 * children without a collider are skipped.
 */
using UnityEngine;

public class MovementBounds : MonoBehaviour
{
    [SerializeField] private Bounds bounds;
    [SerializeField] private Color color = Color.red;

    public Bounds Bounds
    {
        get
        {
            return bounds;
        }
    }

    private void OnDrawGizmos()
    {
    }

    public void EnableBounds(bool isEnable)
    {
        foreach (Transform t in transform)
        {
            if (t.GetComponent<Collider>())
            {
                t.GetComponent<Collider>().enabled = isEnable;
            }

        }
    }
}
