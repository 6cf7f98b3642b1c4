/*
 * Rotates its object toward a camera every frame, in edit mode too, but only on the Euler axes
 * whose flag is set; the other axes keep the object's current angle.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Billboard : MonoBehaviour {

    [SerializeField] private Camera m_Camera;

    [Header("[LookAt Rotation]")]
    [SerializeField]
    private bool lookAtX;
    [SerializeField]
    private bool lookAtY;
    [SerializeField]
    private bool lookAtZ;

    private void Awake()
    {
        // The main camera stands in only when none is assigned.
        if (!m_Camera)
        {
            m_Camera = Camera.main;
        }
    }

    private void Update()
    {
        if (!m_Camera)
        {
            return;
        }

        Vector3 v = m_Camera.transform.position - transform.position;
        Quaternion q = Quaternion.LookRotation(v);

        // Example: with only lookAtY set, x and z come from the current rotation, so the object
        // yaws toward the camera without tilting.
        float x = lookAtX ? q.eulerAngles.x : transform.rotation.eulerAngles.x;
        float y = lookAtY ? q.eulerAngles.y : transform.rotation.eulerAngles.y;
        float z = lookAtZ ? q.eulerAngles.z : transform.rotation.eulerAngles.z;

        q.eulerAngles = new Vector3(x, y, z);
        transform.rotation = q;
    }
}
