/*
 * Destroys its own GameObject duration seconds after Start, one second by default.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour {

    [SerializeField] private float duration = 1f;

	void Start () {
        Destroy(gameObject, duration);

    }
}
