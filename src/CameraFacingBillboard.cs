/*
 * Each frame aligns the object's forward and up with those of the CameraMgr main camera, and gives
 * that camera to a Canvas on the same object as its world camera.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour {

    private Camera m_Camera;    
 
    private void Start()
    {
        m_Camera = Singleton<CameraMgr>.Instance.MainCamera.GetComponent<Camera>();

        if (GetComponent<Canvas>())
        {
            GetComponent<Canvas>().worldCamera = m_Camera;
        }
    }

void Update()
{
    transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward,
        m_Camera.transform.rotation * Vector3.up);
}
}
