/*
 * Runs the game-over screen: each time it is enabled it posts the kill count as a score, lists and
 * credits the achievements completed in the run, folds the run's coins and gems into the saved
 * totals, and saves. Once the save completes it animates the totals and, if allowed, offers a
 * timed revive. CurrentDeaths is never incremented here. It is set from outside before the canvas
 * is shown, and both the currency bookkeeping and the revive pricing depend on it. Update drives
 * the revive countdown, and any tap cuts the tally animation short. The retry and main-menu
 * buttons clear all per-session state.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOverCanvas : MenuCanvas
{
    #region Variables
    #region Revive Variables
    [Header("ReviveVariables")]
    [SerializeField] private int m_maxRevives = 0;
    [SerializeField] private float m_reviveExpirationTime = 0f;
    [SerializeField] private Image m_reviveFill;
    [SerializeField] private MButton m_reviveBtn;
    [SerializeField] private GameObject m_retryBtn;
    [SerializeField] private GameObject[] m_reviveIcons = null;
    /// <summary>
    /// Gem price of a revive, indexed by CurrentReviveCostIndex. Revives are offered for up to four
    /// deaths, so the index reaches 3.
    /// </summary>
    [SerializeField] private int[] m_reviveGemCosts = null;
    /// <summary>
    /// Maps the death count to a cost slot: 0 or 1 death gives index 0, 2 gives 1, 3 gives 2. The
    /// clamp keeps a zero death count from indexing at -1.
    /// </summary>
    private int CurrentReviveCostIndex
    {
        get
        {
            int index = m_currentDeaths - 1;
            if (index < 0)
                index = 0;
            return index;
        }
    }
    /// <summary>
    /// Deaths so far in this play session, set from outside; reset to 0 by the retry and main-menu
    /// paths.
    /// </summary>
    private int m_currentDeaths = 0;
    public int CurrentDeaths { get { return m_currentDeaths; } set { m_currentDeaths = value; } }
    /// <summary>
    /// Seconds remaining on the revive offer; counted down in CountdownRevive.
    /// </summary>
    private float m_reviveTimeLeft = 0f;
    private bool m_startCountdownRevive = false;
    #endregion
    #region Result Variables
    [Space(20f)]
    [Header("ResultVariables")]
    [SerializeField] private GameObject m_acquiredCoinIcon;
    [SerializeField] private ParticleSystem m_coinParticleSystem;
    [SerializeField] private GameObject m_acquiredGemIcon;
    [SerializeField] private ParticleSystem m_gemParticleSystem;
    [SerializeField] private TMPro.TMP_Text m_acquiredCoinTxt;
    [SerializeField] private TMPro.TMP_Text m_acquiredGemTxt;
    [SerializeField] private TMPro.TMP_Text m_coinTxt;
    [SerializeField] private TMPro.TMP_Text m_gemTxt;
    [SerializeField] private TMPro.TMP_Text m_levelTxt;
    [SerializeField] private TMPro.TMP_Text m_scoreTxt;
    [SerializeField] private GameObject m_acquiredCoinsAchievementsFrame;
    [SerializeField] private GameObject m_acquiredGemsAchievementsFrame;
    [SerializeField] private TMPro.TMP_Text m_acquiredCoinsFromAchievementsText;
    [SerializeField] private TMPro.TMP_Text m_acquiredGemsFromAchievementsText;

    /// <summary>
    /// One snapshot of PlayerData.AcquiredCoins per death, used so later deaths can undo the amount
    /// credited at the previous death.
    /// </summary>
    private List<float> m_acquiredCoinsInRunList = new List<float>();
    private List<float> m_acquiredGemsInRunList = new List<float>();
    private float m_acquiredCoinsInRun = 0f;
    private float m_acquiredGemsInRun = 0f;
    /// <summary>
    /// Totals before this session's earnings were added, captured at the first death; they are the
    /// starting values of the tally animation.
    /// </summary>
    private float m_originalTotalCoins = 0f;
    private float m_originalTotalGems = 0f;
    /// <summary>
    /// Sequence of timed tally steps, kept so a tap can cancel it by id.
    /// </summary>
    private LTSeq seq;
    private PlayerData m_playerData; 
    #endregion
    #region Achievement Variables
    [Space(20f)]
    [Header("AchievementVariables")]
    [SerializeField] private GameObject m_achievementPanel = null;
    [SerializeField] private GameObject m_achievementSlotPrefab = null;
    #endregion

    /// <summary>
    /// Set when a reward ad fails; it switches the first-death revive from the ad offer to a gem
    /// price.
    /// </summary>
    private bool isAdFailed;
    /// <summary>
    /// When set, CheckIfCanRevive offers no revive; OnDisable clears it so the next death is
    /// revivable by default.
    /// </summary>
    private bool m_playerIsInstantKill;
    public bool IsPlayerInstantKill { get { return m_playerIsInstantKill; } set { m_playerIsInstantKill = value; } }
    #endregion


    protected override void OnEnable()
    {
        base.OnEnable();
        ShowResultsBoard();
    }
    /// <summary>
    /// Undoes the sound pause made in ShowResultsBoard and resets the instant-kill flag for the
    /// next game over.
    /// </summary>
    protected void OnDisable()
    {
        if (AudioMgr.Instance != null)
            AudioMgr.Instance.UnpauseExtraSfxSources();
        m_playerIsInstantKill = false;
    }
    void Update()
    {
        CountdownRevive();
        CheckInput();
    }

    /// <summary>
    /// Any new touch, or a left click in the editor, skips the tally animation straight to its
    /// final values.
    /// </summary>
    private void CheckInput()
    {
        foreach (var touch in Input.touches) //End user's UI
        {
            if (touch.phase == TouchPhase.Began)
            {
                ResetCurrencyIcons();
            }
        }

        if (Application.isEditor) //Unity's editor UI
        {
            if (Input.GetMouseButtonDown(0))
            {
                ResetCurrencyIcons();
            }
        }
    }
    /// <summary>
    /// Order matters: achievement rewards are added to the acquired amounts before SaveResults
    /// snapshots them, so they count as run earnings and appear in the totals.
    /// </summary>
    private void ShowResultsBoard()
    {
        MenuMgr.Instance.ShowLoadingCanvas();
        TestDataMgr.Instance.PostScoreToLeaderboard(GameController.Instance.PlayerData.Kills);
        // Player data is cached on the first show and reused afterwards.
        if (m_playerData == null)
        {
            m_playerData = GameController.Instance.PlayerData;
        }
        isAdFailed = false;
        GetAchievementDoneInRun();
        SaveResults();
        AudioMgr.Instance.PauseExtraSfxSources();
    }

    public void ShowAchievementsUI()
    {
        TestDataMgr.Instance.ShowAchievementsUI();
    }
    public void ShowLeaderboardUI()
    {
        TestDataMgr.Instance.ShowLeaderboardUI();
    }
    public void ResetSaveData()
    {
        TestDataMgr.Instance.ResetData();
    }
    /// <summary>
    /// Clears the slots from an earlier game over, builds one slot per achievement completed in the
    /// run and credits each coin or gem reward. The run list is cleared at the end so a later death
    /// does not pay the same rewards twice.
    /// </summary>
    private void GetAchievementDoneInRun()
    {
        List<GameObject> achievmentChildren = new List<GameObject>();
        for (int i = 0; i < m_achievementPanel.transform.childCount; i++)
        {
            achievmentChildren.Add(m_achievementPanel.transform.GetChild(i).gameObject);
        }
        achievmentChildren.ForEach(x => Destroy(x));
        achievmentChildren.Clear();
        float acquiredCoinsFromAchievements = 0;
        float acquiredGemsFromAchievements = 0;
        AchievementMgr.Instance.CompletedAchievementsInRun.ForEach(x =>
        {
            GameObject slot = GameObject.Instantiate(m_achievementSlotPrefab, m_achievementPanel.transform);
            slot.GetComponent<AchievementSlot>().SetDetails(x.description, x.rewardType, x.rewardAmount);
            if (x.rewardType == RewardType.Coin)
            {
                m_playerData.AddAcquireCoins(x.rewardAmount);
                acquiredCoinsFromAchievements += x.rewardAmount;
            }
            else if (x.rewardType == RewardType.Gem)
            {
                m_playerData.AddAcquiredGems(x.rewardAmount);
                acquiredGemsFromAchievements += x.rewardAmount;
            }
        });

        // The coin and gem reward frames show only when that currency was actually earned from
        // achievements.
        if (acquiredCoinsFromAchievements > 0)
        {
            m_acquiredCoinsAchievementsFrame.SetActive(true);
            m_acquiredCoinsFromAchievementsText.text = "+" + acquiredCoinsFromAchievements;
        }
        else
        {
            m_acquiredCoinsAchievementsFrame.SetActive(false);
        }
        if (acquiredGemsFromAchievements > 0)
        {
            m_acquiredGemsAchievementsFrame.SetActive(true);
            m_acquiredGemsFromAchievementsText.text = "+" + acquiredGemsFromAchievements;
        }
        else
        {
            m_acquiredGemsAchievementsFrame.SetActive(false);
        }
       
        AchievementMgr.Instance.ClearAchievementDoneInRun();
    }
    /// <summary>
    /// Credits the run's earnings to the totals once, even across revives. For example, with 30
    /// coins acquired at the first death and 50 at the second, the first death adds 30; the second
    /// subtracts 30 and adds 50, so the totals gain 50 overall.
    /// </summary>
    private void SaveResults()
    {
        // The pre-earnings totals are captured only at the first death, so after revives the
        // animation still starts from the session's starting totals.
        if (m_currentDeaths == 1)
        {
            m_originalTotalCoins = 0;
            m_originalTotalGems = 0;
            m_originalTotalCoins = m_playerData.TotalCoins;
            m_originalTotalGems = m_playerData.TotalGems;
        }

        m_acquiredCoinsInRun = m_playerData.AcquiredCoins;
        m_acquiredGemsInRun = m_playerData.AcquiredGems;
        m_acquiredCoinsInRunList.Add(m_acquiredCoinsInRun);
        m_acquiredGemsInRunList.Add(m_acquiredGemsInRun);
        if (CurrentDeaths == 1)
        {
            DebugMode.Log("first death");
            m_playerData.AddCoins(m_acquiredCoinsInRun);
            m_playerData.AddGems(m_acquiredGemsInRun);
        }
        else if (CurrentDeaths >= 2)
        {
            // Count - 2 is the snapshot from the previous death, since the current one was
            // appended just above.
            m_playerData.ReduceCoins(m_acquiredCoinsInRunList[m_acquiredCoinsInRunList.Count - 2]);
            m_playerData.ReduceGems(m_acquiredGemsInRunList[m_acquiredGemsInRunList.Count - 2]);
            m_playerData.AddCoins(m_acquiredCoinsInRun);
            m_playerData.AddGems(m_acquiredGemsInRun);
        }
        // The results are shown and the revive offered only after the save finishes.
        TestDataMgr.Instance.StartSave(() =>
        {
            GetResult();
            CheckIfCanRevive();
        });
    }
    /// <summary>
    /// Writes the starting values to the texts, then schedules the animation: a one-second wait;
    /// coins counting down from the earned amount while the total rises to the new total; a second
    /// wait, after which the coin particles stop; and the same steps for gems.
    /// </summary>
    private void GetResult()
    {
        m_acquiredCoinTxt.text = m_acquiredCoinsInRun.ToString();
        m_acquiredGemTxt.text = m_acquiredGemsInRun.ToString();
        m_coinTxt.text = m_originalTotalCoins.ToString();
        m_gemTxt.text = m_originalTotalGems.ToString();
        m_scoreTxt.text = GameController.Instance.PlayerData.Kills.ToString();
        m_levelTxt.text = LevelManager.Instance.CurLevel.ToString();

        AchievementMgr.Instance.UpdateCollectAchievementProgress(AchievementType.CollectCoinWholeGame, m_acquiredCoinsInRun);

        // Local copies fix the amounts the delayed sequence steps will read, even if the fields
        // change before those steps run.
        float tempAcquiredCoins = m_acquiredCoinsInRun;
        float tempAcquiredGems = m_acquiredGemsInRun;

        seq = LeanTween.sequence(this.gameObject);
        seq.append(1f);
        seq.append(() =>
        {
            if (tempAcquiredCoins > 0)
            {
                m_coinParticleSystem.Play();

                // The tweens are attached to this game object, so cancelling tweens on it in
                // ResetCurrencyIcons stops them.
                LeanTween.value(this.gameObject, tempAcquiredCoins, 0, 1f).setOnUpdate((x) =>
                {
                    float val = x;
                    // Rounded each frame so the counters show whole numbers while tweening.
                    val = Mathf.RoundToInt(val);
                    m_acquiredCoinTxt.text = val.ToString();
                });

                LeanTween.value(this.gameObject, m_originalTotalCoins, m_playerData.TotalCoins, 1f).setOnUpdate((x) =>
                {
                    float val = x;
                    val = Mathf.RoundToInt(val);
                    m_coinTxt.text = val.ToString();
                });
            }
        });
        seq.append(1f);
        seq.append(()=> { m_coinParticleSystem.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear); });
        seq.append(() =>
        {
            if (tempAcquiredGems > 0)
            {
                m_gemParticleSystem.Play();

                LeanTween.value(this.gameObject, tempAcquiredGems, 0, 1f).setOnUpdate((x) =>
                {
                    float val = x;
                    val = Mathf.RoundToInt(val);
                    m_acquiredGemTxt.text = val.ToString();
                });

                LeanTween.value(this.gameObject, m_originalTotalGems, m_playerData.TotalGems, 1f).setOnUpdate((x) =>
                {
                    float val = x;
                    val = Mathf.RoundToInt(val);
                    m_gemTxt.text = val.ToString();
                });
            }
        });
        seq.append(1f);
        seq.append(() => { m_gemParticleSystem.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear); });
    }
    /// <summary>
    /// Cancels the sequence and every tween on the currency objects, this canvas and the player. It
    /// then stops the particles and jumps the texts to their end state: the real totals, and 0 for
    /// the amounts still to be counted.
    /// </summary>
    private void ResetCurrencyIcons()
    {
        if (seq != null)
            LeanTween.cancel(seq.id);
        if (m_acquiredCoinIcon.gameObject)
            LeanTween.cancel(m_acquiredCoinIcon.gameObject);
        if (m_acquiredCoinTxt.gameObject)
            LeanTween.cancel(m_acquiredCoinTxt.gameObject);
        if (m_acquiredGemIcon.gameObject)
            LeanTween.cancel(m_acquiredGemIcon.gameObject);
        if (m_acquiredGemTxt.gameObject)
            LeanTween.cancel(m_acquiredGemTxt.gameObject);
        LeanTween.cancel(this.gameObject);
        if (GameController.Instance.Player.gameObject)
            LeanTween.cancel(GameController.Instance.Player.gameObject);
        m_gemParticleSystem.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        m_coinParticleSystem.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        m_gemTxt.text = m_playerData.TotalGems.ToString();
        m_coinTxt.text = m_playerData.TotalCoins.ToString();
        m_acquiredCoinTxt.text = "0";
        m_acquiredGemTxt.text = "0";
    }

    /// <summary>
    /// Charges the gem price for the current death and revives the player. With ads disabled, cost
    /// slot 0 is overwritten with zero, so a first-death revive here is free. If gems are short,
    /// the prompt appears instead and nothing is spent. Either way the revive offer is closed
    /// afterwards, so it cannot be tried again from this screen.
    /// </summary>
    private void RevivePlayer()
    {
        ResetCurrencyIcons();
        if (TestDataMgr.Instance.SaveData.m_isAdsDisabled)
        {
            m_reviveGemCosts[0] = 0;
        }
        float gem = m_playerData.TotalGems;
        if (gem < m_reviveGemCosts[CurrentReviveCostIndex])
        {
            MenuMgr.Instance.ShowOperationMessagePrompt("Not enough gems");
            MenuMgr.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);
        }
        else if (gem >= m_reviveGemCosts[CurrentReviveCostIndex])
        {
            m_playerData.ReduceGems(m_reviveGemCosts[CurrentReviveCostIndex]);
            // The pre-earnings gem total is moved to the post-payment balance, so the next tally
            // animation starts from what is actually left.
            m_originalTotalGems = m_playerData.TotalGems;
            if (m_originalTotalGems < 0)
            {
                m_acquiredGemsInRun = 0;
            }
            GameController.Instance.RevivePlayer();
            AchievementMgr.Instance.UpdateReviveAchievementProgress(AchievementType.Revive, 1f);
        }
        
        DisableRevive();
    }
    /// <summary>
    /// Reward-ad failure callback: the offer restarts with a full timer, and StartReviveCountDown
    /// now shows a gem price instead of the ad.
    /// </summary>
    private void OnFailedAd()
    {
        isAdFailed = true;
        StartReviveCountDown();
    }
    /// <summary>
    /// Revives are offered for the first four deaths unless the death was an instant kill; after
    /// that, only the retry controls remain.
    /// </summary>
    private void CheckIfCanRevive()
    {
        if (m_playerIsInstantKill)
        {
            DisableRevive();
            return;
        }
        if (m_currentDeaths <= 4)
        {
            StartReviveCountDown();
        }
        else
        {
            DisableRevive();
        }
    }
    /// <summary>
    /// Pauses or resumes the countdown without touching the timer, so a declined prompt resumes
    /// where it stopped.
    /// </summary>
    private void ChangeCountdownState(bool countdownState)
    {
        m_startCountdownRevive = countdownState;
    }
    /// <summary>
    /// Hides the retry button's first two children while the revive is offered and resets the timer
    /// to full. The icon depends on the death count and ad state: at the first death the first icon
    /// shows unless ads are disabled ("FREE") or the ad failed (gem price); from the second death
    /// on, the second icon always shows the gem price.
    /// </summary>
    private void StartReviveCountDown()
    {
        m_retryBtn.transform.GetChild(0).gameObject.SetActive(false);
        m_retryBtn.transform.GetChild(1).gameObject.SetActive(false);
        m_reviveTimeLeft = m_reviveExpirationTime;
        if (m_currentDeaths <= 1)
        {
            if(TestDataMgr.Instance.SaveData.m_isAdsDisabled)
            {
                m_reviveIcons[1].SetActive(true);
                m_reviveIcons[0].SetActive(false);
                var txt = m_reviveIcons[1].transform.GetComponentInChildren<TMPro.TextMeshProUGUI>();
                txt.text = "FREE";
            }
            else
            {
                if (!isAdFailed)
                {
                    m_reviveIcons[0].SetActive(true);
                    m_reviveIcons[1].SetActive(false);
                }
                else
                {
                    m_reviveIcons[1].SetActive(true);
                    m_reviveIcons[0].SetActive(false);
                    var txt = m_reviveIcons[1].transform.GetComponentInChildren<TMPro.TextMeshProUGUI>();
                    txt.text = "x" + m_reviveGemCosts[CurrentReviveCostIndex];
                }
            }
            
        }
        else if(m_currentDeaths >= 2)
        {
            m_reviveIcons[1].SetActive(true);
            m_reviveIcons[0].SetActive(false);
            var txt = m_reviveIcons[1].transform.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            txt.text = "x" + m_reviveGemCosts[CurrentReviveCostIndex];
        }

        m_reviveBtn.IsInteractable = true;
        m_reviveBtn.GetComponent<Button>().interactable = true;
        m_reviveFill.gameObject.SetActive(true);
        m_startCountdownRevive = true;
    }
    /// <summary>
    /// Reverses StartReviveCountDown: shows the retry children again, stops the countdown and makes
    /// the revive button non-interactive.
    /// </summary>
    private void DisableRevive()
    {
        m_retryBtn.transform.GetChild(0).gameObject.SetActive(true);
        m_retryBtn.transform.GetChild(1).gameObject.SetActive(true);
        m_startCountdownRevive = false;
        m_reviveBtn.IsInteractable = false;
        m_reviveBtn.GetComponent<Button>().interactable = false;
        m_reviveFill.gameObject.SetActive(false);
    }
    /// <summary>
    /// The expiry check runs before the subtraction, so a zero expiration time closes the offer on
    /// the first frame without dividing by zero. Otherwise fill is time left over the full time:
    /// with 5 seconds total and 2.5 left, fill is 0.5.
    /// </summary>
    private void CountdownRevive()
    {
        if (!m_startCountdownRevive)
            return;
        if (m_reviveTimeLeft <= 0)
        {
            DisableRevive();
            return;
        }
        m_reviveTimeLeft -= Time.deltaTime;
        m_reviveFill.fillAmount = m_reviveTimeLeft / m_reviveExpirationTime;
    }

    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);
        // Buttons are matched by substring, so each check below runs independently on the same
        // name.
        if (name.Contains("RetryBtn"))
        {
            MenuMgr.Instance.ShowNotificationPrompt("Are you sure you want to retry?", (result) =>
            {
                if (result)
                {
                    // The session state is reset only if the energy callback runs; otherwise the
                    // canvas stays as it is.
                    TestTimeManager.Instance.UseEnergy(() =>
                    {
                        ResetCurrencyIcons();
                        m_acquiredCoinsInRunList.Clear();
                        m_acquiredGemsInRunList.Clear();
                        GameManager.Instance.Restart();
                        // Clearing the death count makes the next game over take the first-death
                        // branch and capture fresh starting totals.
                        m_currentDeaths = 0;
                        m_acquiredCoinsInRun = 0;
                        m_acquiredGemsInRun = 0;
                        m_originalTotalCoins = 0;
                        m_originalTotalGems = 0;
                        MenuMgr.Instance.HideCanvas(this);
                    });
                }
            });
        }
        if (name.Contains("MainMenuBtn"))
        {
            MenuMgr.Instance.ShowNotificationPrompt("Are you sure you want to return to main menu?", (result) =>
            {
                if (result)
                {
                    ResetCurrencyIcons();
                    m_acquiredCoinsInRunList.Clear();
                    m_acquiredGemsInRunList.Clear();
                    GameManager.Instance.LoadMainMenu();
                    m_currentDeaths = 0;
                    m_acquiredCoinsInRun = 0;
                    m_acquiredGemsInRun = 0;
                    m_originalTotalCoins = 0;
                    m_originalTotalGems = 0;

                }
            });
        }
        if (name.Contains("ReviveBtn"))
        {
            // The countdown is frozen while a prompt or ad is open, so the offer cannot expire
            // mid-decision.
            ChangeCountdownState(false);
            if (m_currentDeaths <= 1)
            {
                if (TestDataMgr.Instance.SaveData.m_isAdsDisabled)
                {
                    MenuMgr.Instance.ShowNotificationPrompt("Are you sure you want to revive for free", (result) =>
                    {
                        if (result)
                        {
                            RevivePlayer();
                        }
                        else
                        {
                            ChangeCountdownState(true);
                        }
                    });
                }
                else
                {
                    if (!isAdFailed)
                    {
                        ChangeCountdownState(false);
                        // A watched ad revives without spending gems. On failure, OnFailedAd
                        // restarts the offer with a gem price.
                        AdsMgr.Instance.GetRewardBasedAd(() =>
                        {
                            ResetCurrencyIcons();
                            DisableRevive();
                            GameController.Instance.RevivePlayer();
                            AchievementMgr.Instance.UpdateReviveAchievementProgress(AchievementType.Revive, 1f);
                        }, OnFailedAd);
                    }
                    else
                    {
                        MenuMgr.Instance.ShowNotificationPrompt("Are you sure you want to revive with " + m_reviveGemCosts[CurrentReviveCostIndex] + " Gems?", (result) =>
                        {
                            if (result)
                            {
                                RevivePlayer();
                            }
                            else
                            {
                                ChangeCountdownState(true);
                            }
                        });
                    }
                }
            }
            else if(m_currentDeaths >= 2)
            {
                MenuMgr.Instance.ShowNotificationPrompt("Are you sure you want to revive with " + m_reviveGemCosts[CurrentReviveCostIndex] + " Gems?", (result) =>
                {
                    if (result)
                    {
                        RevivePlayer();
                    }
                    else
                    {
                        ChangeCountdownState(true);
                    }
                });
            }
        }

    }
}

/// <summary>
/// Pairs an element type with the sprites for its active and inactive states; Serializable so Unity
/// can show and edit it in the inspector inside other components.
/// </summary>
[System.Serializable]
public class WeaponDataIcon
{
    public ElementType type;
    public Sprite active;
    public Sprite inactive;
}
