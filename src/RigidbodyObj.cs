/*
 * Gives an object a temporary Rigidbody that can be pushed downward every frame. After
 * RigidbodyDuration seconds, both this component and the Rigidbody are destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RigidbodyObj : MonoBehaviour
{
    private bool isForceDown;
    private Rigidbody rigidbody;
    private float rigibodyDuration = 1;
    public Rigidbody GetRigidbody { get => rigidbody; }
    public bool IsForceDown
    {
        get
        {
            return isForceDown;
        }
        set
        {
            isForceDown = value;
        }
    }

    public float ForceMultiplier { get; set; }
    public float RigidbodyDuration { get => rigibodyDuration; set => rigibodyDuration = value; }

    // Start is called before the first frame update
    void Start()
    {
        // Start overwrites any ForceMultiplier set earlier, and RigidbodyDuration only affects the
        // lifetime if it is set before Start runs.
        ForceMultiplier = 250f;
        rigidbody = GetComponent<Rigidbody>();
        Destroy(this, rigibodyDuration);
        Destroy(GetComponent<Rigidbody>(), rigibodyDuration);
    }

    // Update is called once per frame
    void Update()
    {
        if (isForceDown)
        {
            rigidbody.AddForce(Vector3.down * ForceMultiplier);
        }
    }
}
