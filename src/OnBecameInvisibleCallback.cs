/*
 * Once the renderer is seen by no camera, runs the callback and returns the root object to the
 * pool.
 */
using UnityEngine;

public class OnBecameInvisibleCallback : MonoBehaviour
{
  public System.Action a;

  private void OnBecameInvisible()
  {
    DebugMode.Log("Disabled");
    a();

    PoolManager.ReleaseObject(transform.root.gameObject);
  }
}
