/*
 * Provides a coroutine that jitters an object's local X and Y by random amounts for a set
 * duration, then puts it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShakeObj : MonoBehaviour
{
    #region PublicFunctions
    public static IEnumerator Shake(GameObject gObj, float duration, float magnitude)
    {
        // Callers must run this through StartCoroutine. The position is captured once and restored
        // at the end, so other movement during the shake is overwritten. A duration of 0 or less
        // goes straight to the restore.
        Vector3 originalPos = gObj.transform.localPosition;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            float x = Random.Range(-1f, 1f) * magnitude;
            float y = Random.Range(-1f, 1f) * magnitude;

            gObj.transform.localPosition = new Vector3(originalPos.x + x, originalPos.y + y, originalPos.z);

            elapsed += Time.deltaTime;

            yield return null;
        }

        gObj.transform.localPosition = originalPos;
    }
    #endregion
}
