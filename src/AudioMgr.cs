/*
 * Manages a pool of AudioSources added to this object. Index 0 plays looping background music, and
 * indices 1 onward serve sound effects in rotation, while sources registered by other code are
 * appended after the pool. One extra music track lives on a child GameObject, and the
 * special-track methods start it only while this object has no children. Volumes are stored as
 * 0–100 in PlayerPrefs and divided by 100 for the sources. OnEnable builds the pool before the
 * other methods index m_audioSources directly.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Chronos;

public class AudioMgr : Singleton<AudioMgr>
{
    public float BGMvolume;
    public float SFXvolume;

    /// <summary>
    /// Pool sources occupy indices 0 to m_audioSourceCount - 1. Sources added through
    /// AddToAudioSourceList sit after them and are treated as extra SFX sources.
    /// </summary>
    private List<AudioSource> m_audioSources = new List<AudioSource>();
    public List<AudioSource> AudioSources => m_audioSources;

    /// <summary>
    /// Pool size. Index 0 is taken by music, so a size of 10 gives nine SFX slots.
    /// </summary>
    [SerializeField]
    private int m_audioSourceCount = 10;

    private AudioSource m_secondaryBgm;

    [SerializeField]
    private bool isDebugMode;

    /// <summary>
    /// Child object holding the special track; ResumeBGM fades it out and destroys it.
    /// </summary>
    GameObject specialBGM;

    private void OnEnable()
    {
        Init();
        LoadVolumes();
    }

    private void Update() { }

    public void LoadVolumes()
    {
        // Stored as whole numbers from 0 to 100 with 50 as the default, which becomes 0.5 on the
        // sources.
        SFXvolume = PlayerPrefs.GetInt("SfxVolume", 50);
        BGMvolume = PlayerPrefs.GetInt("BgmVolume", 50);
        // Debug mode silences both, and the setters below also save the zeros to PlayerPrefs.
        if (isDebugMode)
        {
            SFXvolume = 0;
            BGMvolume = 0;
        }

        SetBGMVolume(BGMvolume);
        SetSFXVolume(SFXvolume);
    }

    /// <summary>
    /// Initialize Audio To Default
    /// </summary>
    private void Init()
    {
        DebugMode.Log("[Init]AudioMgr");
        //Clear child: only the pool's own sources; extra sources are their owners' and keep their
        // place after the pool
        m_audioSources.FindAll(x => x.gameObject == gameObject).ForEach(x =>
        {
            // FindAll returns a separate list, so removing from m_audioSources inside ForEach does
            // not disturb the iteration.
            Destroy(x);
            m_audioSources.Remove(x);
        });
        // Inserting at i rebuilds the pool at the front. With a count of 10, a list [e] holding
        // one extra source becomes [s0…s9, e], which keeps extras after the pool.
        for (int i = 0; i < m_audioSourceCount; i++)
        {
            AudioSource audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.priority = 0;
            audioSource.playOnAwake = false;
            m_audioSources.Insert(i, audioSource);
        }
    }

    /// <summary>
    /// Play Special BGM OneShot
    /// Pause Bgm
    /// </summary>
    /// <param name="audioClip"></param>
    public void PlaySpecialBGM(AudioClip audioClip)
    {
        // Starts only when no child exists. The main track is paused, and the new source plays
        // once without looping.
        if (transform.childCount == 0)
        {
            PauseBGM();
            specialBGM = new GameObject();
            specialBGM.transform.SetParent(transform);
            AudioSource audioSource = specialBGM.AddComponent<AudioSource>();
            audioSource.volume = BGMvolume / 100;
            audioSource.playOnAwake = false;
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Pause Bgm
    /// Play Special BGM With Fade
    /// </summary>
    /// <param name="audioClip"></param>
    public void PlaySpecialBGM(AudioClip audioClip, float fadeTime)
    {
        // The main track keeps playing while its volume tweens from the stored level to 0 over
        // fadeTime and is then muted. Meanwhile the special track tweens up over the same time and
        // loops.
        if (transform.childCount == 0)
        {
            //Pause Bgm
            LeanTween.value(BGMvolume / 100, 0, fadeTime).setOnUpdate((float t) =>
        {
            //Fade Out Bgm
            m_audioSources[0].volume = t;
        }).setOnComplete(() =>
            {
                m_audioSources[0].mute = true;
            });

            specialBGM = new GameObject();
            specialBGM.transform.SetParent(transform);
            AudioSource audioSource = specialBGM.AddComponent<AudioSource>();
            //Play Special BGM 
            LeanTween.value(0, BGMvolume / 100, fadeTime).setOnUpdate((float t) =>
            {
                //fade in special bgm
                if (specialBGM != null)
                {
                    // ResumeBGM may destroy the special object while this tween is still running.
                    specialBGM.GetComponent<AudioSource>().volume = t;
                }

            });
            audioSource.clip = audioClip;
            audioSource.loop = true;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Play Special BGM
    /// Pause Bgm
    /// </summary>
    /// <param name="audioClip"></param>
    public void PlaySpecialBGM(AudioClip audioClip,bool isSlow)
    {
        if (transform.childCount == 0)
        {
            //Pause Bgm
            PauseBGM();
            m_audioSources[0].mute = true;

            //Play Special BGM 
            specialBGM = new GameObject();
            specialBGM.transform.SetParent(transform);
            AudioSource audioSource = specialBGM.AddComponent<AudioSource>();
            audioSource.volume = BGMvolume / 100;
            audioSource.clip = audioClip;
            audioSource.Play();
            // A Chronos Timeline on the global clock keyed MusicSlow ties this source's playback
            // to that clock.
            if (isSlow)
            {
                Timeline timeline = specialBGM.AddComponent<Timeline>();
                timeline.mode = TimelineMode.Global;
                timeline.globalClockKey = "MusicSlow";
            }
        }
    }

    /// <summary>
    /// Pause BGM
    /// </summary>
    public void PauseBGM()
    {
        // Volume is also zeroed, so ResumeBGM fades it back up from silence.
        m_audioSources[0].Pause();
        m_audioSources[0].mute = true;
        m_audioSources[0].volume = 0;
        if (specialBGM != null)
        {
            specialBGM.GetComponent<AudioSource>().Pause();
        }
    }
    /// <summary>
    /// Resume BGM
    /// </summary>
    public void ResumeBGM()
    {
        // Main music fades from 0 to BGMvolume/100 over 3 seconds. Any special track fades out
        // over 2 seconds and is destroyed half a second later, which frees the child slot for the
        // next PlaySpecialBGM.
        m_audioSources[0].mute = false;
        m_audioSources[0].UnPause();
        //FADE OUT SPECIAL BGM
        if (specialBGM != null)
        {
            DOTweenModuleAudio.DOFade(specialBGM.GetComponent<AudioSource>(), 0, 2).OnComplete(() =>
            {
                // Checked again because the object may be gone by the end of the 2 second fade.
                if (specialBGM != null)
                {
                    Destroy(specialBGM.gameObject, 0.5f);
                }
            });
        }

        //FADE IN BGM
        DOTweenModuleAudio.DOFade(m_audioSources[0], BGMvolume / 100, 3);
    }
    /// <summary>
    /// Resume BGM With Check
    /// Check If Boss Battle
    /// If True Resume Special BGM Only
    /// </summary>
    /// <param name="isBoss"></param>
    public void ResumeBGM(bool isBoss)
    {
        // In a boss battle only the special track resumes; the main track stays paused and muted.
        if (isBoss)
        {
            if (specialBGM)
            {
                specialBGM.GetComponent<AudioSource>().UnPause();
            }
        }
        else
        {
            ResumeBGM();
        }
    }

    #region Temp
    /// <summary>
    /// Appended after the pool, so these sources get the SFX volume and the extra pause/unpause
    /// calls but are never picked by PlaySFX.
    /// </summary>
    public void AddToAudioSourceList(AudioSource audioSource)
    {
        m_audioSources.Add(audioSource);
    }

    public void RemoveAudioSourceFromList(AudioSource audioSource)
    {
        if (m_audioSources.Contains(audioSource))
        {
            m_audioSources.Remove(audioSource);
        }
    }
    #endregion

    #region VolumeMgr
    /// <summary>
    /// Set BGM Volume Without Saving It
    /// </summary>
    /// <param name="vol"></param>
    public void TempSetBGMVolume(float vol)
    {
        // Changes the sources only, leaving BGMvolume and PlayerPrefs unchanged.
        vol = vol / 100;
        m_audioSources[0].volume = vol;
        m_audioSources[0].volume = Mathf.Clamp(m_audioSources[0].volume, 0f, 1f);
        if (specialBGM != null)
        {
            specialBGM.GetComponent<AudioSource>().volume = vol;
        }
    }

    /// <summary>
    /// Set BGM Volume
    /// </summary>
    /// <param name="vol"></param>
    public void SetBGMVolume(float vol)
    {
        BGMvolume = vol;
        vol = vol / 100;
        m_audioSources[0].volume = vol;
        m_audioSources[0].volume = Mathf.Clamp(m_audioSources[0].volume, 0f, 1f);
        if (specialBGM != null)
        {
            specialBGM.GetComponent<AudioSource>().volume = vol;
            // The special track takes the clamped main-track value, so both end up at the same
            // level.
            specialBGM.GetComponent<AudioSource>().volume = Mathf.Clamp(m_audioSources[0].volume, 0f, 1f);
        }
        // Saved truncated to an int, so 37.8 is stored as 37.
        PlayerPrefs.SetInt("BgmVolume", (int)BGMvolume);
    }

    /// <summary>
    ///Set SFX Volume
    /// </summary>
    /// <param name="vol"></param>
    public void SetSFXVolume(float vol)
    {
        // With an empty pool nothing is set or saved.
        if (m_audioSources.Count <= 0)
        {
            return;
        }
        SFXvolume = vol;
        vol = vol / 100;

        // Starts at 1 to skip the music source, and covers extras too.
        for (int i = 1; i < m_audioSources.Count; ++i)
        {
            if (m_audioSources[i] != null)
            {
                m_audioSources[i].volume = vol;
                m_audioSources[i].volume = Mathf.Clamp(m_audioSources[i].volume, 0f, 1f);
            }
        }
        PlayerPrefs.SetInt("SfxVolume", (int)SFXvolume);
    }

    /// <summary>
    ///Pause Extra SFX Sources
    /// </summary>
    public void PauseExtraSfxSources()
    {
        // Only registered extras are touched. With a pool of 10 and 12 entries, indices 10 and 11
        // are paused.
        if (m_audioSources.Count <= m_audioSourceCount)
        {
            return;
        }

        for (int i = m_audioSourceCount; i < m_audioSources.Count; ++i)
        {
            if (m_audioSources[i] != null)
            {
                m_audioSources[i].Pause();
            }
        }
    }

    public void UnpauseExtraSfxSources()
    {
        if (m_audioSources.Count <= m_audioSourceCount)
        {
            return;
        }

        for (int i = m_audioSourceCount; i < m_audioSources.Count; ++i)
        {
            if (m_audioSources[i] != null)
            {
                m_audioSources[i].UnPause();
            }
        }
    }
    #endregion

    /// <summary>
    /// Play BGM Loop
    /// </summary>
    /// <param name="clip"></param>
    public void PlayBGM(AudioClip clip)
    {
        m_audioSources[0].Stop();
        m_audioSources[0].clip = clip;
        m_audioSources[0].loop = true;
        m_audioSources[0].mute = false;
        m_audioSources[0].UnPause();
        m_audioSources[0].Play();
    }
    /// <summary>
    /// Play SFX 
    /// Once per Call
    /// </summary>
    /// <param name="clip"></param>
    public void PlaySFX(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        // Overwrites whatever the current slot was playing. With 10 sources, clips cycle through
        // slots 1 to 9.
        m_audioSources[currentSfxIndex].clip = clip;
        m_audioSources[currentSfxIndex].Play();
        IncreaseSfxIndex();
    }

    /// <summary>
    /// Stop Current BGM
    /// </summary>
    public void StopBGM()
    {
        m_audioSources[0].Stop();
    }

    /// <summary>
    /// Stop Every Source Playing The Clip
    /// </summary>
    /// <param name="clip"></param>
    public void StopSFX(AudioClip clip)
    {
        // Checks every source, including the music slot and extras.
        m_audioSources.ForEach(audioSource => {
            if (audioSource != null && audioSource.clip != null && audioSource.clip == clip)
            {
                audioSource.Stop();
            }
        });
    }
    /// <summary>
    /// Stop All SFX
    /// </summary>
    public void StopSFX()
    {
        // Clears clips on every source from index 1 up, extras included, so StopSFX(clip) no
        // longer matches them afterwards.
        for (int i = 1; i < m_audioSources.Count; ++i)
        {
            m_audioSources[i].Stop();
            m_audioSources[i].clip = null;
        }
    }

    /// <summary>
    /// Stop All BGM, & SFX
    /// </summary>
    public void StopAll()
    {
        StopBGM();
        StopSFX();
    }

    /// <summary>
    /// Next SFX slot, starting at 1 because slot 0 is music.
    /// </summary>
    [SerializeField]
    int currentSfxIndex = 1;

    public void IncreaseSfxIndex()
    {
        currentSfxIndex++;

        // Wraps back to 1, never 0, so effects never replace the music clip.
        if (currentSfxIndex >= m_audioSourceCount)
        {
            currentSfxIndex = 1;
        }
    }
}
