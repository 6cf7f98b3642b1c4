/*
 * The settings menu. On enable it loads stored volumes from AudioMgr and shows them as 0–100
 * labels and as 0–1 slider positions. It also shows the current quality level name and picks the
 * sign-in button sprite from whether the local social user is authenticated. Slider drags and the
 * ±5 buttons both update the cached volumes, push both values to AudioMgr and refresh the labels.
 * Slider listeners are added on enable and removed on disable, so each opening registers them
 * once. OK or the Android back key returns to the main menu and the island camera.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using TMPro;

public class SettingsCanvas : MenuCanvas
{
	/* ------------------------------------ Editable variable start ------------------------------------ */ 

	[SerializeField]
	private Slider sfxVolumeSlider;
	[SerializeField]
	private Slider bgmVolumeSlider;
	/// <summary>
	/// Cached volumes on a 0–100 scale; the sliders hold the same values divided by 100.
	/// </summary>
	private float m_sfxVolume;
	private float m_bgmVolume;
	[SerializeField]
	private TextMeshProUGUI m_sfxTxt;
	[SerializeField]
	private TextMeshProUGUI m_bgmTxt;
	[SerializeField]
	private TextMeshProUGUI m_qualityText;

	[SerializeField]
	private Sprite[] m_googlePlayStatusTextImages;
	[SerializeField]
	private Image m_googlePlayImageBtn;

    /* ------------------------------------ Editable variable end -------------------------------------- */ 
	
    void OnEnable () 
	{
		Singleton<AudioMgr>.Instance.LoadVolumes();

		// The listeners are attached before the sliders are set below. Assigning a different value
		// there raises onValueChanged and runs the change checks, including the SFX feedback
		// sound.
		sfxVolumeSlider.onValueChanged.AddListener(OnSfxSliderChanged);
		bgmVolumeSlider.onValueChanged.AddListener(OnBgmSliderChanged);

		DisplayAudioValues();

		m_sfxVolume = Singleton<AudioMgr>.Instance.SFXvolume;
		m_bgmVolume = Singleton<AudioMgr>.Instance.BGMvolume;

		// Maps the 0–100 volume to the slider's 0–1 range; 75 becomes 0.75.
		sfxVolumeSlider.value = m_sfxVolume / 100;
		bgmVolumeSlider.value = m_bgmVolume / 100;

		m_qualityText.text = QualitySettings.names[QualitySettings.GetQualityLevel()];

        if (!Social.localUser.authenticated)
        {
            // Index 0 is used when signed out and index 1 when signed in, so the array needs at
            // least two sprites.
            m_googlePlayImageBtn.sprite = m_googlePlayStatusTextImages[0];
        }
        else
        {
            m_googlePlayImageBtn.sprite = m_googlePlayStatusTextImages[1];
        }
	}

	void OnDisable()
	{
		sfxVolumeSlider.onValueChanged.RemoveListener(OnSfxSliderChanged);
		bgmVolumeSlider.onValueChanged.RemoveListener(OnBgmSliderChanged);
	}

	private void OnSfxSliderChanged(float value)
	{
		SfxValueChangeCheck();
	}

	private void OnBgmSliderChanged(float value)
	{
		BgmValueChangeCheck();
	}

	// Update is called once per frame
	void Update()
	{
		//When the back button on the android phone is pressed.
		if (Application.platform == RuntimePlatform.Android)
		{
			// Android's back button implementation
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				OnAndroidBackButton();
			}
		}

	}

    void OnAndroidBackButton()
    {
        Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.SETTINGS_CANVAS, true, 0.2f);
        Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.MAINMENU_CANVAS, true, 0.2f);
        Singleton<CameraMgr>.Instance.ShowIslandCamera();
    }
	public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);
    

		// Each branch matches with Contains, so a name holding several keys runs each matching
		// action.
		if(name.Contains("OkBtn")){
			this.OnAndroidBackButton();
		}
        if (name.Contains("SignOutBtn"))
        {
            Singleton<TestDataMgr>.Instance.GooglePlaySignOut();
        }
		if (name.Contains("SfxDownBtn"))
		{
			DecreaseSfxVolume(5);
		}
		if (name.Contains("SfxUpBtn"))
		{
			IncreaseSfxVolume(5);
		}
		if (name.Contains("BgmDownBtn"))
		{
			DecreaseBgmVolume(5);
		}
		if (name.Contains("BgmUpBtn"))
		{
			IncreaseBgmVolume(5);
		}
		if (name.Contains("GraphicsUpBtn"))
		{
			IncreaseGraphics();
		}
		if (name.Contains("GraphicsDownBtn"))
		{
			DecreaseGraphics();
		}
    }

	public void DisplayAudioValues()
	{
		m_sfxTxt.text = m_sfxVolume.ToString();
		m_bgmTxt.text = m_bgmVolume.ToString();
	}

	public void SetAudioMgrVolumes()
	{

		Singleton<AudioMgr>.Instance.SetSFXVolume(m_sfxVolume);
		Singleton<AudioMgr>.Instance.SetBGMVolume(m_bgmVolume);
	}

	public void SfxValueChangeCheck()
	{
		// Rounds the slider position to a whole volume; 0.734 gives 73. Stopping before playing
		// restarts the feedback sound on each change instead of stacking copies.
		m_sfxVolume = Mathf.Round(sfxVolumeSlider.value * 100);
		Singleton<AudioMgr>.Instance.StopSFX(Singleton<MenuMgr>.Instance.SfxButtonDown);
		Singleton<AudioMgr>.Instance.PlaySFX(Singleton<MenuMgr>.Instance.SfxButtonDown);
		SetAudioMgrVolumes();
		DisplayAudioValues();
	}

	public void BgmValueChangeCheck()
	{
		m_bgmVolume = Mathf.Round(bgmVolumeSlider.value * 100);
		SetAudioMgrVolumes();
		DisplayAudioValues();
	}

	/// <summary>
	/// Clamps at 100; 98 plus 5 gives 100. Setting the slider raises onValueChanged when the value
	/// changes, which recomputes the volume from the slider and plays the feedback sound before
	/// this method pushes the values itself.
	/// </summary>
	public void IncreaseSfxVolume(int increment)
	{
		m_sfxVolume += increment;
		if (m_sfxVolume > 100)
		{
			m_sfxVolume = 100;
		}
		sfxVolumeSlider.value = m_sfxVolume / 100;

		SetAudioMgrVolumes();
		DisplayAudioValues();
	}

	/// <summary>
	/// Clamps at 0; 3 minus 5 gives 0. The slider assignment triggers the same change check as
	/// above.
	/// </summary>
	public void DecreaseSfxVolume(int decrement)
	{
		m_sfxVolume -= decrement;
		if (m_sfxVolume < 0)
		{
			m_sfxVolume = 0;
		}
		sfxVolumeSlider.value = m_sfxVolume / 100;

		SetAudioMgrVolumes();
		DisplayAudioValues();
	}

	/// <summary>
	/// Same clamping as the SFX version; the BGM change check plays no sound.
	/// </summary>
	public void IncreaseBgmVolume(int increment)
	{
		m_bgmVolume += increment;
		if (m_bgmVolume > 100)
		{
			m_bgmVolume = 100;
		}
		bgmVolumeSlider.value = m_bgmVolume / 100;

		SetAudioMgrVolumes();
		DisplayAudioValues();
	}

	public void DecreaseBgmVolume(int decrement)
	{
		m_bgmVolume -= decrement;
		if (m_bgmVolume < 0)
		{
			m_bgmVolume = 0;
		}
		bgmVolumeSlider.value = m_bgmVolume / 100;

		SetAudioMgrVolumes();
		DisplayAudioValues();
	}

	/// <summary>
	/// IncreaseLevel does nothing at the top level, and DecreaseGraphics likewise stops at the
	/// lowest. The label is re-read from whatever level results.
	/// </summary>
	public void IncreaseGraphics()
	{
		QualitySettings.IncreaseLevel();
		m_qualityText.text = QualitySettings.names[QualitySettings.GetQualityLevel()];

	}

	public void DecreaseGraphics()
	{
		QualitySettings.DecreaseLevel();
		m_qualityText.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
	}

}
