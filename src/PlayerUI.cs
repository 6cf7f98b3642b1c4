/*
 * On each heal, replays a floating gain-life label. The label is reset to opaque at its local
 * origin, then rises m_moveY over m_duration seconds while its CanvasGroup fades out after half a
 * second.
 */
using UnityEngine;

public class PlayerUI : MonoBehaviour
{
  [SerializeField]
  GameObject m_gainLifeObject;
  float m_duration = 2;
  float m_moveY = 1.5f;
  void Start()
  {
    GetComponent<Health>().Healed += OnHealEffectUI;
  }

  void OnHealEffectUI(int value)
  {
    // Cancelling first makes a quick second heal restart the animation instead of running
    // alongside the old tweens.
    LeanTween.cancel(m_gainLifeObject);
    LeanTween.cancel(m_gainLifeObject.transform.parent.gameObject);

    m_gainLifeObject.GetComponentInParent<CanvasGroup>().alpha = 1;
    m_gainLifeObject.transform.localPosition = Vector3.zero;
    LeanTween.moveY(m_gainLifeObject, m_gainLifeObject.transform.position.y + m_moveY, m_duration).setEase(LeanTweenType.easeOutQuad);
    LeanTween.alphaCanvas(m_gainLifeObject.GetComponentInParent<CanvasGroup>(), 0, m_duration).setEase(LeanTweenType.easeOutQuad).setDelay(0.5f);
  }
}
