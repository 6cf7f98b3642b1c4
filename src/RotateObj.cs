/*
 * Spins the transform by rotation × rotSpeed degrees per second, e.g. (0, 1, 0) × 90 gives 90° per
 * second about Y.
 */
using UnityEngine;

public class RotateObj : MonoBehaviour
{
    [SerializeField] Vector3 rotation;
    [SerializeField] float rotSpeed;

    #region UnityCallbacks
    // Update is called once per frame
    void Update()
    {
        transform.Rotate(rotation * rotSpeed * Time.deltaTime);
    }
    #endregion
}
