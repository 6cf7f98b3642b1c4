/*
 * Bobs the object up and down in local space and, if a tap label is assigned, pulses that label's
 * alpha.
 */
using TMPro;
using UnityEngine;

public class MovePointer : MonoBehaviour
{
    private Vector2 originalPos;
    private float offset = 0.3f;
    private float duration = 1f;

    [SerializeField] private TextMeshProUGUI m_tapText;

    // Start is called before the first frame update
    void Start()
    {
        // The target is the absolute local position (0, 0.3), not an offset from the current
        // position.
        LeanTween.moveLocal(gameObject, Vector2.up * offset, duration).setLoopPingPong().setEase(LeanTweenType.easeOutQuad);

        if(m_tapText != null)
        LeanTween.value(1f, .8f, duration / 2f).setLoopPingPong().setOnUpdate((float t) => {
            m_tapText.alpha = t;
        });
    }
}
