/*
 * Makes a Light's intensity swing endlessly between the maximum and minimum values with the chosen
 * easing, starting from Start.
 */
using UnityEngine;

public class LightScale : MonoBehaviour
{
    private Light m_light;

    [SerializeField] private LeanTweenType m_type;
    [SerializeField] private float m_minIntensity = 0.3f;
    [SerializeField] private float m_maxIntensity = 1f;
    [SerializeField] private float m_minDuration = 0.5f;
    [SerializeField] private float m_maxDuration = 1f;
    // Start is called before the first frame update
    void Start()
    {
        m_light = GetComponent<Light>();

        // The duration is drawn once, so each light keeps one fixed period, e.g. 0.73 s per half
        // cycle.
        LeanTween.value(gameObject, updateIntensity, m_maxIntensity, m_minIntensity, Random.Range(m_minDuration, m_maxDuration)).setLoopPingPong().setEase(m_type);
    }

    private void updateIntensity(float intensity)
    {
        m_light.intensity = intensity;
    }
}
