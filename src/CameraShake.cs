/*
 * Coroutine that offsets a camera's local x and y by a random amount up to magnitude each frame
 * for duration seconds of scaled time, then restores the starting local position; a null camera
 * ends after one frame.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour {

public static IEnumerator Shake (Camera camera, float duration, float magnitude) 
{
    if (camera == null)
    {
        yield return null;
        yield break;
    }

    Vector3 originalPos = camera.transform.localPosition;

    float elapsed = 0.0f;

    while (elapsed < duration)
    {
        float x = Random.Range(-1f, 1f) * magnitude;
        float y = Random.Range(-1f, 1f) * magnitude;

        camera.transform.localPosition = new Vector3(originalPos.x + x, originalPos.y + y , originalPos.z);

        elapsed += Time.deltaTime;

        yield return null;
    }

    camera.transform.localPosition = originalPos;
    }
}
