/*
 * Flashes a lane marker for a charging enemy and destroys it when the flashes end or when the
 * charger dies. Init must run before destruction, since OnDestroy unsubscribes from that charger's
 * Death event.
 */
using UnityEngine;
using DG.Tweening;

public class ChargerLaneIndicator : MonoBehaviour
{
    [SerializeField]
    private int pulseCount;

    private Enemy charger;

    private System.Action cancelDelegate;

    public void Init(float duration, float scale, Enemy charger)
    {
        // Kept in a field so that OnDestroy can remove this exact delegate from Death.
        cancelDelegate = () =>
        {
            LeanTween.cancel(gameObject, false);
            Destroy(gameObject);
        };

        this.charger = charger;
        charger.Health.Death += cancelDelegate;

        // Two ping-pong phases of three loops each. The first phase uses legs of duration*0.6/6
        // and the second, faster one uses duration*0.3/6; a duration of 5 gives 0.5 s, then 0.25
        // s.
        LeanTween.alpha(gameObject, 0f, (duration * 0.6f) / 6f).setLoopPingPong(3).setOnComplete(() =>
        {
            LeanTween.alpha(gameObject, 0f, (duration * 0.3f) / 6f).setLoopPingPong(3).setOnComplete(() =>
            {
                Destroy(gameObject);
            });
        });
    }

    private void OnDestroy()
    {
        charger.Health.Death -= cancelDelegate;

        LeanTween.cancel(gameObject);
        LeanTween.alpha(gameObject, 0f, 0.001f);
    }
}
