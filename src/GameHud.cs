/*
 * Holds the in-game HUD's references and fades it out: OnFadeOut tweens the CanvasGroup alpha from
 * 1 to 0 over one second and then deactivates the HUD object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameHud : MonoBehaviour
{
    [SerializeField] private Text comboCount;

	[Space(20), Header("Hit Effects")]
	[SerializeField] private Image m_hitImage;
	[SerializeField] private Color m_hitBGColor;

	[Space(20), Header("Skills Effects")]
	[SerializeField] private Transform m_skillTexts;
	[SerializeField] private Image m_SkillImage;
	[SerializeField] private Color m_skillBGColor;
	[SerializeField] private Image[] m_skillIcons;

	[SerializeField] private Player player;

	// Update is called once per frame
	void Update()
	{
		
	}
	public void OnFadeOut()
	{
		LeanTween.value(gameObject, updateAlpha, 1f, 0f, 1f).setOnComplete(DisableGameHud);
	}

	private void updateAlpha(float alphaColor)
	{
		// The CanvasGroup on this object is looked up again on every tween step.
		GetComponent<CanvasGroup>().alpha = alphaColor;
	}

	private void DisableGameHud()
    {
		gameObject.SetActive(false);
    }
}
