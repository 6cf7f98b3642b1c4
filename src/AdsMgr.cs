/*
 * Wraps the Google Mobile Ads banner, interstitial and rewarded-video flows behind request methods
 * that callers reach through the singleton. Each Get method returns early when the saved data
 * disables ads, sets a pending flag, and starts a load. The SDK's load, close and failure events
 * are queued onto the main thread through UnityMainThreadDispatcher before they touch UI or run
 * caller callbacks. A pending flag gates the Show call and is cleared once the ad is shown, so an
 * ad loaded without a request is not displayed, such as the rewarded video preloaded in Start.
 * Each request replaces the caller callbacks held in the events.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class AdsMgr : Singleton<AdsMgr>
{
    // For debugging.
    [SerializeField]
    private bool m_isDebug;

    // For debugging.
    [SerializeField]
    private Text m_adFeedback;

    // Our ads.
    private BannerView m_bannerViewAd;
    /// <summary>
    /// Interstitials are rebuilt for each request, and the previous instance is unsubscribed and
    /// destroyed first.
    /// </summary>
    private InterstitialAd m_interstitialAd;
    /// <summary>
    /// Shared SDK instance whose handlers are attached in RewardVideoInit and reused by every later
    /// request.
    /// </summary>
    private RewardBasedVideoAd m_rewardBasedVideo;

    // Check if ads are active.
    private bool m_isInterstitial;
    /// <summary>
    /// Pending flags set by the Get methods. Each Show path checks and clears its own flag, so one
    /// request shows its ad at most once.
    /// </summary>
    private bool m_isRewardVideo;
    private bool m_isBanner;
    /// <summary>
    /// Set by the SDK's rewarded callback when the user earned the reward. The close handler reads
    /// it to choose between AdsReward and AdsFailed, and GiveReward resets it.
    /// </summary>
    private bool m_isReward;

    /// <summary>
    /// Invoked if an ad has been successfully played.
    /// </summary>
    public event Action AdsReward;
    //Debug
    public bool IsDebug { get { return m_isDebug; } }
    /// <summary>
    /// Invoked if an ad has been failed loaded.
    /// </summary>
    public event Action AdsFailed;
    public event Action InterstitialCallback;
    public bool IsInterstitial { get { return m_isInterstitial; } }
    public bool IsRewardVideo { get { return m_isRewardVideo; } }
    public bool IsBanner { get { return m_isBanner; } }

    /// <summary>
    /// Reading this has a side effect: once GameController.TotalDeaths reaches 3, the getter resets
    /// it to 0 and returns true. With deaths at 3, the first read gives true and a second read
    /// gives false.
    /// </summary>
    public bool ShouldShowAd
    {
        get
        {
            if (Singleton<GameController>.Instance.TotalDeaths >= 3)
            {
                Singleton<GameController>.Instance.TotalDeaths = 0;
                return true;
            }
           return false;
        }
    }

    private void Start()
    {
        if (!m_isDebug)
        {
            // In debug mode nothing is initialised, so no Get call below shows an ad.
            MobileAds.Initialize(GameConfig.ADMOB_APP_ID);
            // Handlers are attached before the first load so the preload's events are handled.
            // Because m_isRewardVideo is still false, the preload neither shows the loading canvas
            // nor plays.
            RewardVideoInit();
            RequestRewardBasedVideo();
        }
    }

    //INTERSTITIAL ADS

    public void GetInterstitial(Action callback)
    {
        // With ads disabled (or debugging) the callback runs at once so the caller's flow continues.
        if (Singleton<TestDataMgr>.Instance.SaveData.m_isAdsDisabled)
        {
            callback();
            return;
        }
        if (!m_isDebug)
        {
            // ShowInterstitial checks this flag when the load completes.
            m_isInterstitial = true;

            // Clearing before adding keeps only the latest caller's callback, which runs on close
            // or on load failure.
            InterstitialCallback = null;
            InterstitialCallback += callback;

            RequestInterstitial();
        }
        else
        {
            callback();
        }
    }

    private void RequestInterstitial()
    {
        // The loading canvas stays up until the loaded, closed or failed handler hides it.
        Singleton<MenuMgr>.Instance.ShowLoadingCanvas();
        // Detaches and destroys the previous interstitial so its handlers cannot fire for this
        // request.
        HideInterstitial();
        m_interstitialAd = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
        //Add event handlers
        m_interstitialAd.OnAdOpening += HandleInterstitialOnAdOpening;
        m_interstitialAd.OnAdLoaded += HandleInterstitialOnAdLoaded;
        m_interstitialAd.OnAdClosed += HandleInterstitialOnAdClosed;
        m_interstitialAd.OnAdFailedToLoad += HandleInterstitialOnAdFailed;
        m_interstitialAd.OnAdLeavingApplication += HandleInterstitialOnAdLeaveApp;

        AdRequest request = new AdRequest.Builder().Build();
        m_interstitialAd.LoadAd(request);
    }

    void HandleInterstitialOnAdClosed(object sender, EventArgs args)
    {
        // The UI change and the caller's callback run on the main thread through the dispatcher
        // queue.
        Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
        {
            Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);
            if (InterstitialCallback != null)
            {
                InterstitialCallback();
            }
        });
    }

    /// <summary>
    /// A failed load still runs the callback, so the caller's flow continues as if the ad had
    /// closed.
    /// </summary>
    void HandleInterstitialOnAdFailed(object sender, EventArgs args)
    {
        Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
        {
            Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);
            if (InterstitialCallback != null)
            {
                InterstitialCallback();
            }
        });
    }

    void HandleInterstitialOnAdLeaveApp(object sender, EventArgs args)
    {
    }

    void HandleInterstitialOnAdOpening(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// On load the ad is shown at once, on the main thread, with the loading canvas hidden first.
    /// </summary>
    void HandleInterstitialOnAdLoaded(object sender, EventArgs args)
    {
        Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
        {
            Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);
            ShowInterstitial();
        });
    }

    /// <summary>
    /// Shows only when a request is pending and then clears the flag, so a second call before the
    /// next GetInterstitial does nothing.
    /// </summary>
    public void ShowInterstitial()
    {
        if (m_isInterstitial)
        {
            m_interstitialAd.Show();
            m_isInterstitial = false;
        }
    }

    /// <summary>
    /// Every handler is unsubscribed before Destroy, so the old instance sends no further events to
    /// this manager.
    /// </summary>
    public void HideInterstitial()
    {
        if (m_interstitialAd != null)
        {
            //Remove event handler
            m_interstitialAd.OnAdOpening -= HandleInterstitialOnAdOpening;
            m_interstitialAd.OnAdLoaded -= HandleInterstitialOnAdLoaded;
            m_interstitialAd.OnAdClosed -= HandleInterstitialOnAdClosed;
            m_interstitialAd.OnAdFailedToLoad -= HandleInterstitialOnAdFailed;
            m_interstitialAd.OnAdLeavingApplication -= HandleInterstitialOnAdLeaveApp;
            m_interstitialAd.Destroy();
        }
    }

    //BANNER ADS

    public void GetBanner()
    {
        // Unlike the interstitial path there is no callback here, so disabled ads simply skip the
        // request.
        if (Singleton<TestDataMgr>.Instance.SaveData.m_isAdsDisabled)
        {
            return;
        }
        if (!m_isDebug)
        {
            // ShowBanner reads this flag when the load event arrives.
            m_isBanner = true;
            RequestBanner();
        }
    }

    /// <summary>
    /// Only the loaded handler is subscribed, so it is the only one removed before destroy.
    /// </summary>
    public void HideBanner()
    {
        if (m_bannerViewAd != null)
        {
            //Remove event handler
            m_bannerViewAd.OnAdLoaded -= HandleBannerOnAdLoaded;
            m_bannerViewAd.Destroy();
        }
    }

    private void RequestBanner()
    {
        // Destroys any earlier banner before a new BannerView replaces it.
        HideBanner();
        m_bannerViewAd = new BannerView("YOUR_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.Bottom);
        // Handle the banner loaded event.
        m_bannerViewAd.OnAdLoaded += HandleBannerOnAdLoaded;

        AdRequest request = new AdRequest.Builder().Build();

        m_bannerViewAd.LoadAd(request);
    }

    void HandleBannerOnAdOpening(object sender, EventArgs args)
    {
    }

    void HandleBannerOnAdClosed(object sender, EventArgs args)
    {
    }

    void HandleBannerOnAdFailed(object sender, EventArgs args)
    {
    }

    void HandleBannerOnAdLeaveApp(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// ShowBanner does its own dispatcher queuing, so this handler calls it directly.
    /// </summary>
    void HandleBannerOnAdLoaded(object sender, EventArgs args)
    {
        ShowBanner();
    }

    public void ShowBanner()
    {
        // The show decision runs on the main thread. The banner appears only when the game is not
        // playing and no Player exists; otherwise the freshly loaded banner is destroyed. Clearing
        // m_isBanner first means a repeat load event is ignored.
        Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
        {
            if (m_isBanner)
            {
                m_isBanner = false;

                if (!GameConfig.IS_PLAYING && Singleton<GameController>.Instance.Player == null)
                {
                    m_bannerViewAd.Show();
                }
                else
                {
                    HideBanner();
                }
            }

        });
    }

    //VIDEO ADS

    /// <summary>
    /// Sets all event handlers for the video ad.
    /// </summary>
    public void RewardVideoInit()
    {
        // Get singleton reward based video ad reference.
        m_rewardBasedVideo = RewardBasedVideoAd.Instance;
        // Called when an ad request has successfully loaded.
        m_rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when the user should be rewarded for watching a video.
        m_rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad starts to play.
        m_rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when the ad is closed.
        m_rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when the ad failed to load.
        m_rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailed;
        // Called when the ad is opening/
        m_rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpening;

    }

    /// <summary>
    /// No callback runs when ads are disabled, unlike GetInterstitial, so callers receive neither
    /// success nor failure in that case.
    /// </summary>
    public void GetRewardBasedAd(Action rewardSuccessCallback, Action rewardFailedCallback)
    {
        if (Singleton<TestDataMgr>.Instance.SaveData.m_isAdsDisabled)
        {
            return;
        }
        if (!m_isDebug)
        {
            // Clears callbacks from any earlier request so only this caller's pair fires.
            AdsReward = null;
            AdsFailed = null;

            // Marks the request as user-driven. This enables the loading canvas, the automatic
            // Show on load, and the failure prompt.
            m_isRewardVideo = true;

            // The callbacks are attached after the load starts. The handlers that invoke them run
            // through the dispatcher queue.
            RequestRewardBasedVideo();

            AdsReward += rewardSuccessCallback;
            AdsFailed += rewardFailedCallback;

        }
    }

    private void RequestRewardBasedVideo()
    {
        // The canvas is shown through the dispatcher, and only for a user request, so the preload
        // from Start shows nothing.
        Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
        {

            if (m_isRewardVideo)
            {
                Singleton<MenuMgr>.Instance.ShowLoadingCanvas();
            }
        });

        AdRequest request = new AdRequest.Builder().Build();
        m_rewardBasedVideo.LoadAd(request, "YOUR_REWARDED_VIDEO_AD_UNIT_ID");
    }

    void HandleRewardBasedVideoOpening(object sender, EventArgs args)
    {
    }

    void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }
    /// <summary>
    /// On close, m_isReward tells whether the rewarded event fired during this view. If it did, the
    /// success callback is queued; otherwise the close counts as a failure.
    /// </summary>
    void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
        {
            Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);
            DebugMode.Log("PLLLLAAAYYYYEERRRRR RRREEEEWWWAAARRRDDDEEEDDDD");

            if (m_isReward)
            {
                GiveReward();
            }
            else if (AdsFailed != null)
            {
                AdsFailed();
            }
        }
        );
    }

    /// <summary>
    /// AdsFailed fires on any failed load. The prompt appears only while m_isRewardVideo is still
    /// set, which means a user request that never reached ShowRewardVideo.
    /// </summary>
    void HandleRewardBasedVideoFailed(object sender, EventArgs args)
    {
        Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
        {

            if (AdsFailed != null)
            {
                AdsFailed();
            }

            Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);

            if (m_isRewardVideo)
            {
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Failed to load ad");
            }
        }
        );
    }

    //Load OK
    void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        // For a pending user request this hides the canvas and plays the video. For the preload,
        // ShowRewardVideo does nothing because the flag is false.
        Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
        {
            if (m_isRewardVideo)
            {
                Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);
            }
            ShowRewardVideo();
        });
    }

    /// <summary>
    /// Sets the flag that the close handler reads; the reward's type and amount do not change what
    /// callers receive.
    /// </summary>
    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        Double amount = args.Amount;

        m_isReward = true;
    }

    /// <summary>
    /// Clears the pending flag after Show, so a later load event does not replay the video unless
    /// GetRewardBasedAd sets the flag again.
    /// </summary>
    public void ShowRewardVideo()
    {
        if (m_isRewardVideo)
        {
            m_rewardBasedVideo.Show();
            m_isRewardVideo = false;
        }
    }

    /// <summary>
    /// AdsReward is queued again rather than invoked, so it runs on a later dispatcher pass after
    /// the close handler finishes. The flag resets immediately so the next view starts unrewarded.
    /// </summary>
    private void GiveReward()
    {
        if (AdsReward != null)
        {
            Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(AdsReward);
        }

        m_isReward = false;
    }

}
