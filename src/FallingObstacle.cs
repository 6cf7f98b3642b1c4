/*
 * Pushes the obstacle down with one large impulse when it spawns, then removes its Rigidbody and
 * BoxCollider one second after it collides.
 */
using UnityEngine;

public class FallingObstacle : MonoBehaviour
{
    [SerializeField] LayerMask targetLayers;

    void Start()
    {
         GetComponent<Rigidbody>().AddForce(Vector3.down * 9000f, ForceMode.Impulse);
    }


    void OnCollisionEnter(Collision other)
    {      
        Destroy(GetComponent<Rigidbody>(), 1f);
        Destroy(GetComponent<BoxCollider>(), 1f);
    }
}
