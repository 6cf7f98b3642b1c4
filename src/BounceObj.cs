/*
 * Plays a scale pulse on any GameObject with LeanTween: it grows by the given factor over duration
 * with ease-in, then ResetScale shrinks it back over a third of that time.
 */
using UnityEngine;

public class BounceObj : MonoBehaviour
{
    private struct BounceData
    {
        public GameObject gameObj;
        public Vector3 originalScale;
        public float duration;
    }
    
    public static void Bounce(GameObject gameObj, float scale, float duration)
    {
        if (gameObj != null)
        {
            LeanTween.cancel(gameObj);
            // Cancelling earlier tweens and resetting to (1,1,1) stops repeated calls from
            // compounding, so the stored originalScale is always one.
            gameObj.transform.localScale = Vector3.one;

            BounceData data;
            data.gameObj = gameObj;
            data.originalScale = gameObj.transform.localScale;
            data.duration = duration;

            // Only this grow tween ignores time scale; the shrink tween started in ResetScale does
            // not.
            LeanTween.scale(gameObj, gameObj.transform.localScale * scale, duration).setEase(LeanTweenType.easeInCubic)
                .setOnComplete(ResetScale).setIgnoreTimeScale(true).setOnCompleteParam(data);
            
        }
    }

    public static void ResetScale(object obj)
    {
        BounceData newData = (BounceData)obj;
        LeanTween.scale(newData.gameObj,newData.originalScale, newData.duration/3).setEase(LeanTweenType.easeOutCubic);
    }
}
