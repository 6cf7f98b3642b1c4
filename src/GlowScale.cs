/*
 * Pulses the alpha of a renderer's _TintColor material property with LeanTween. StartGlowing fades
 * up to the maximum over half a second, then loops between maximum and minimum, while StopGlowing
 * fades to zero. Both fetch the renderer's material afresh and cancel every tween on the game
 * object first, so calling either one replaces whatever glow was running.
 */
using UnityEngine;

public class GlowScale : MonoBehaviour
{
    [SerializeField] private LeanTweenType m_type;
    [SerializeField] private Material m_material;
    [SerializeField] private Renderer rend;
    [SerializeField] private bool m_enableOnStart = true;

    [SerializeField] private float m_minIntensity = 0.3f;
    [SerializeField] private float m_maxIntensity = 1f;
    [SerializeField] private float m_minDuration = 0.5f;
    [SerializeField] private float m_maxDuration = 1f;

    // Start is called before the first frame update
    void Start()
    {
        if(m_enableOnStart)
        {
            StartGlowing();
        }
    }

    /// <summary>
    /// Tween callback that reads the current tint, replaces only its alpha and writes it back, so
    /// the RGB channels stay as set on the material.
    /// </summary>
    private void updateAlpha(float alphaColor)
    {
        Color updatedAlpha = m_material.GetColor("_TintColor");
        updatedAlpha.a = alphaColor;
        m_material.SetColor("_TintColor", updatedAlpha);
    }

    #region GlowFunctions
    public void StartGlowing()
    {
        rend = GetComponent<Renderer>();
        m_material = rend.material;

        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, updateAlpha, m_material.GetColor("_TintColor").a, m_maxIntensity, 0.5f);
        // The delayed call is itself a tween on this game object, so calling StopGlowing within
        // the first half second cancels it and the loop never starts.
        LeanTween.delayedCall(gameObject, 0.5f, () =>
        {
            LeanTween.cancel(gameObject);
            LeanTween.value(gameObject, updateAlpha, m_maxIntensity, m_minIntensity, Random.Range(m_minDuration, m_maxDuration)).setLoopPingPong().setEase(m_type);
        });
    }

    public void StopGlowing(float duration)
    {
        rend = GetComponent<Renderer>();
        m_material = rend.material;

        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, updateAlpha, m_material.GetColor("_TintColor").a, 0, duration);
    }
    #endregion                                                                                                                                                                                                    
}
