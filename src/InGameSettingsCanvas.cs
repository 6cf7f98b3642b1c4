/*
 * Pause-menu audio settings for SFX and BGM volumes, which are kept as 0–100 values while the
 * sliders run from 0 to 1. On enable, saved volumes are loaded from AudioMgr, slider listeners are
 * attached and time is frozen. Sliders and the ±5 buttons both update the stored value and then
 * call DisplayAudioValues, which refreshes the labels and pushes both volumes back to AudioMgr.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InGameSettingsCanvas : MenuCanvas
{
	private float m_sfxVolume = 0;
	private float m_bgmVolume = 0;

	[SerializeField]
	private Slider sfxVolumeSlider;
	[SerializeField]
	private Slider bgmVolumeSlider;

	[SerializeField]
	private TextMeshProUGUI sfxVolumeText;
	[SerializeField]
	private TextMeshProUGUI bgmVolumeText;

	[SerializeField]
	private TextMeshProUGUI m_qualityText;

	private void OnEnable()
	{
		// Volumes have to be loaded before they are read into m_sfxVolume and m_bgmVolume below.
		Singleton<AudioMgr>.Instance.LoadVolumes();
		// get saved values
		m_sfxVolume = Singleton<AudioMgr>.Instance.SFXvolume;
		m_bgmVolume = Singleton<AudioMgr>.Instance.BGMvolume;
		// off extra sounds
		Singleton<AudioMgr>.Instance.PauseExtraSfxSources();

		// Listeners are attached here and removed in OnDisable, so each enable leaves exactly one
		// subscription.
		sfxVolumeSlider.onValueChanged.AddListener(OnSfxSliderChanged);
		bgmVolumeSlider.onValueChanged.AddListener(OnBgmSliderChanged);

		DisplayAudioValues();

		// sync with volume from AudioMgr
		sfxVolumeSlider.value = m_sfxVolume/100;
		bgmVolumeSlider.value = m_bgmVolume/100;

		// Freezes gameplay while the settings are open.
		Time.timeScale = 0;

	}

	private void OnDisable()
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

	public override void OnButtonClick(string name)
	{
		base.OnButtonClick(name);

		// Names are matched by substring, so one click can match more than one branch if a name
		// contains several keys.
		if(name.Contains("OkBtn"))
		{
			OnAndroidBackButton();
		}

		if(name.Contains("SfxDownBtn"))
		{
			DecreaseSfxVolume(5);
		}
		if(name.Contains("SfxUpBtn"))
		{
			IncreaseSfxVolume(5);
		}
		if(name.Contains("BgmDownBtn"))
		{
			DecreaseBgmVolume(5);
		}
		if(name.Contains("BgmUpBtn"))
		{
			IncreaseBgmVolume(5);
		}
	}
	
	#region AUDIO METHODS

	public void DisplayAudioValues()
	{
		// update text 
		sfxVolumeText.text = m_sfxVolume.ToString();
		bgmVolumeText.text = m_bgmVolume.ToString();

		SetAudioMgrVolumes();
	}

	public void SetAudioMgrVolumes()
	{
		Singleton<AudioMgr>.Instance.SetSFXVolume(m_sfxVolume);
		Singleton<AudioMgr>.Instance.SetBGMVolume(m_bgmVolume);
	}

	public void SfxValueChangeCheck()
	{
		// Converts the 0–1 slider to a whole 0–100 value; for example, 0.456 becomes 46.
		m_sfxVolume = Mathf.Round(sfxVolumeSlider.value * 100);

		Singleton<AudioMgr>.Instance.StopSFX(Singleton<MenuMgr>.Instance.SfxButtonDown);
		Singleton<AudioMgr>.Instance.PlaySFX(Singleton<MenuMgr>.Instance.SfxButtonDown);

		DisplayAudioValues();
	}

	public void BgmValueChangeCheck()
	{
		m_bgmVolume = Mathf.Round(bgmVolumeSlider.value * 100);

		DisplayAudioValues();
	}

	/// <summary>
	/// Example: 98 + 5 = 103, which is clamped to 100 and gives a slider value of 1. Setting the
	/// slider fires OnSfxSliderChanged, which rounds the value back to the same number.
	/// </summary>
	public void IncreaseSfxVolume(int increment)
	{
		// increase
		m_sfxVolume += increment;

		// clamp
		if(m_sfxVolume > 100)
		{
			m_sfxVolume = 100;
		}

		// sync with slider
		sfxVolumeSlider.value = m_sfxVolume/100;

		// play sound
		Singleton<AudioMgr>.Instance.StopSFX(Singleton<MenuMgr>.Instance.SfxButtonDown);
		Singleton<AudioMgr>.Instance.PlaySFX(Singleton<MenuMgr>.Instance.SfxButtonDown);

		// update text
		DisplayAudioValues();
	}

	public void DecreaseSfxVolume(int decrement)
	{
		// decrease
		m_sfxVolume -= decrement;

		// clamp
		if(m_sfxVolume < 0f)
		{
			m_sfxVolume = 0f;
		}

		// sync with slider
		sfxVolumeSlider.value = m_sfxVolume/100;

		// play sound
		Singleton<AudioMgr>.Instance.StopSFX(Singleton<MenuMgr>.Instance.SfxButtonDown);
		Singleton<AudioMgr>.Instance.PlaySFX(Singleton<MenuMgr>.Instance.SfxButtonDown);

		// update text
		DisplayAudioValues();
	}

	/// <summary>
	/// Unlike the SFX version, no sound plays here, although setting the slider still fires
	/// OnBgmSliderChanged.
	/// </summary>
	public void IncreaseBgmVolume(int increment)
	{
		// increase
		m_bgmVolume += increment;

		// clamp
		if(m_bgmVolume > 100)
		{
			m_bgmVolume = 100;
		}

		// sync with slider
		bgmVolumeSlider.value = m_bgmVolume/100;

		// update text
		DisplayAudioValues();
	}

	public void DecreaseBgmVolume(int decrement)
	{
		// decrease
		m_bgmVolume -= decrement;

		// clamp
		if(m_bgmVolume < 0f)
		{
			m_bgmVolume = 0f;
		}

		// sync with slider
		bgmVolumeSlider.value = m_bgmVolume/100;

		// update text
		DisplayAudioValues();
	}




	#endregion AUDIO METHODS






	private void Update()
	{
		if(Application.isEditor == false && Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyDown(KeyCode.Escape) == true)
			{
				OnAndroidBackButton();
			}
		}
	}

	private void OnAndroidBackButton()
	{
		// Acts only while this canvas is current; it returns to the pause canvas and hides itself.
		if(Singleton<MenuMgr>.Instance.CurMenuCanvas != m_menuType)
			return;

		Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.PAUSE_CANVAS);
		Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.INGAMESETTINGS_CANVAS);
	}
}
