/*
 * A banner announcing an activated power-up. SpecialSkillPanel looks up the type's icon and text
 * sprites, stores how long the power-up lasts, and plays an intro in which the icon shrinks from
 * 5x to 1x. Then a single-use power shows its text and hides the canvas after 1.5 s. A timed power
 * slides the icon and bar left and grows the bar, whose fill UpdateSpecialSkill sets. A wave-based
 * power just shows its text. Every case shakes the main camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PowerUpUIData
{
    public PowerUpType type;
    public Sprite sprite;
    public Sprite spriteText;
}

public class SpecialSkillCanvas : MenuCanvas
{

    [SerializeField]
    List<PowerUpUIData> powerUpSpriteList;
    [SerializeField]
    GameObject m_icon;

    [SerializeField]
    GameObject m_parentBar;
    [SerializeField]
    GameObject m_bar;
    [SerializeField]
    GameObject m_fill;

    [SerializeField]
    Image m_barText;
    [SerializeField]
    Image m_imgText;

    DurationType m_durationType;

    void Init()
    {
		m_icon.transform.localScale = Vector3.one * 5;

		// Near-instant fades make both text images transparent before the intro starts.
		m_imgText.CrossFadeAlpha(0, 0.01f, true);
		m_barText.CrossFadeAlpha(0, 0.01f, true);
		ResetBarAndIcon(true);

		LeanTween.scale(m_icon,Vector3.one,0.3f).setEase(LeanTweenType.easeInCubic)
		.setOnComplete(() =>
		{
			switch (m_durationType)
			{
				case DurationType.Single:
					
					m_imgText.CrossFadeAlpha(1, 0.25f, true);
					ResetBarAndIcon(false);
					LeanTween.delayedCall(1.5f,() => {
						Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.SPECIALSKILL_CANVAS, true, 0.5f);
					});
					break;
				case DurationType.Duration:

					LeanTween.moveLocalX(m_icon, -60, 0.5f).setDelay(0.2f);
					LeanTween.moveLocalX(m_parentBar, -60, 0.5f).setDelay(0.2f);
					LeanTween.scaleX(m_bar.gameObject, 1, 0.45f).setDelay(0.2f);
					LeanTween.scaleX(m_fill.gameObject, 1, 0.5f).setDelay(0.2f).setOnComplete(() =>
					{
						m_barText.CrossFadeAlpha(1, 0.25f, true);
					});

					break;
				case DurationType.ByWave:

					m_imgText.CrossFadeAlpha(1, 0.25f, true);
					ResetBarAndIcon(false);
					break;
			}
			
			StartCoroutine(CameraShake.Shake(Camera.main, 0.2f, 0.1f));

		});
    }

    /// <summary>
    /// Moves the icon and bar back to local X 0 with 0.001 s tweens and squeezes the bar and fill
    /// to 0.01 width. The Duration case grows them to full width from there.
    /// </summary>
    void ResetBarAndIcon(bool isEnable)
    {
		m_parentBar.SetActive(isEnable);
		LeanTween.moveLocalX(m_icon,0,0.001f);
		LeanTween.moveLocalX(m_parentBar, 0 , 0.001f);
		m_bar.transform.localScale = new Vector3(0.01f, 1, 1);
		m_fill.transform.localScale = new Vector3(0.01f, 1, 1);
    }

    public PowerUpType PowerType{ get; set; }


    public void SpecialSkillPanel(PowerUpType type,DurationType durationType)
    {
		m_durationType = durationType;
		// Find returns null for a type with no entry, so every power-up type shown needs one in
		// powerUpSpriteList.
		m_icon.GetComponent<Image>().sprite = powerUpSpriteList.Find(x => x.type == type).sprite;
		m_imgText.sprite = powerUpSpriteList.Find(x => x.type == type).spriteText;
		m_barText.sprite = powerUpSpriteList.Find(x => x.type == type).spriteText;
		Init();
    }

    /// <summary>
    /// The timer goes straight into fillAmount, which Image clamps to 0–1; 0.25 shows a
    /// quarter-full bar.
    /// </summary>
    public void UpdateSpecialSkill(float timer)
	{
		m_fill.GetComponent<Image>().fillAmount = timer;
    }

	// Use this for initialization
	void Start()
	{
		PowerType = PowerUpType.InstaKill;
	}

	// Update is called once per frame
	void Update()
	{
	}
}
