// Stand-in for Google Mobile Ads (GoogleMobileAds.Api, the older API): a banner loads once the frame of its request is over, as a
// network answers later; interstitial and rewarded video ads load at once and show at once, firing their events in order; nothing is fetched.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Answers to the requests made in a frame (or by the host's input before it), given when it is over.</summary>
        internal static readonly List<Action> s_answers = new List<Action>();

        public static void Initialize(string appId)
        {
        }

        /// <summary>For the host: a fresh start of the program has no banner up or on its way and a fresh rewarded video ad.</summary>
        internal static void Reset()
        {
            BannerView.s_onScreen = null;
            s_answers.Clear();
            RewardBasedVideoAd.s_instance = new RewardBasedVideoAd();
        }

        /// <summary>For the host, at the end of a frame: answers the requests made until then.</summary>
        internal static void Answer()
        {
            List<Action> due = new List<Action>(s_answers);
            s_answers.Clear();
            due.ForEach(answer => answer());
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class BannerView
    {
        internal static BannerView s_onScreen;

        private bool m_loaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        /// For the host and tests: whether a banner is showing on screen.
        /// </summary>
        public static bool OnScreen { get { return s_onScreen != null; } }

        /// <summary>The banner loads, and says so, once this frame is over.</summary>
        public void LoadAd(AdRequest request)
        {
            MobileAds.s_answers.Add(() =>
            {
                m_loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            if (m_loaded)
            {
                s_onScreen = this;
                UnityEngine.Debug.Log("[Ads] banner shown");
            }
        }

        public void Destroy()
        {
            m_loaded = false;
            if (s_onScreen == this)
            {
                s_onScreen = null;
                UnityEngine.Debug.Log("[Ads] banner hidden");
            }
        }
    }

    public class InterstitialAd
    {
        private bool m_loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            m_loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the loaded ad, which the player closes at once.
        /// </summary>
        public void Show()
        {
            if (!m_loaded)
            {
                return;
            }
            m_loaded = false;
            UnityEngine.Debug.Log("[Ads] interstitial shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            m_loaded = false;
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>
    /// The one rewarded video ad of the app.
    /// </summary>
    public class RewardBasedVideoAd
    {
        internal static RewardBasedVideoAd s_instance = new RewardBasedVideoAd();

        private bool m_loaded;

        internal RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance { get { return s_instance; } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            m_loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Plays the loaded video to its end: the player is rewarded, then it closes.
        /// </summary>
        public void Show()
        {
            if (!m_loaded)
            {
                return;
            }
            m_loaded = false;
            UnityEngine.Debug.Log("[Ads] rewarded video shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
