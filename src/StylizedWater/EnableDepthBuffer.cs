/*
 * Makes the attached camera render a depth texture, in edit mode as well as in play mode, so
 * shaders can sample scene depth.
 */
using UnityEngine;

namespace StylizedWater
{
    [RequireComponent(typeof(Camera))]
    [ExecuteInEditMode]
    public class EnableDepthBuffer : MonoBehaviour
    {
        private Camera cam;

        private void OnEnable()
        {
            Set();
        }

        private void Set()
        {
            if (!cam)
            {
                cam = GetComponent<Camera>();
            }

            // OR-ing the flag in keeps any other depth texture modes already requested.
            cam.depthTextureMode |= DepthTextureMode.Depth;
        }
    }
}
