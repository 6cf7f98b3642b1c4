/*
 * Plays the gain-life particle effect whenever the Health component on this object raises Healed.
 */
using UnityEngine;

public class PlayerEffects : MonoBehaviour
{
  [SerializeField]
  private ParticleSystem m_gainLifeFX;

  void Start()
  {
    GetComponent<Health>().Healed += OnHealEffect;
  }

  void OnHealEffect(int value)
  {
    m_gainLifeFX.Play();
  }

}
