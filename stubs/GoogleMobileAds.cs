// Stand-in for the Google Mobile Ads (AdMob) Unity SDK. No ad network here: a load answers at once,
// loaded unless a test has set MobileAds.FailLoads, and a shown ad prints what the player would see.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>For tests: every load fails, as with no network.</summary>
        public static bool FailLoads;

        public static void Initialize(string appId) { Debug.Log("AdMob: initialized"); }

        internal static void Reset()
        {
            FailLoads = false;
            RewardBasedVideoAd.instance = null;
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>The events and the load that the three ad kinds share here.</summary>
    public abstract class StandInAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        internal StandInAd() { }

        protected void Load()
        {
            // Answers inside LoadAd before it returns, where the real SDK loads over the network
            // and raises these events later.
            if (MobileAds.FailLoads)
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No network" });
            else
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        protected void Opening() { OnAdOpening?.Invoke(this, EventArgs.Empty); }
        protected void Closed() { OnAdClosed?.Invoke(this, EventArgs.Empty); }
    }

    public class BannerView : StandInAd
    {
        bool shown;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) { Load(); }

        public void Show()
        {
            if (!shown)
                Debug.Log("AdMob: banner shown");
            shown = true;
        }

        public void Hide()
        {
            if (shown)
                Debug.Log("AdMob: banner hidden");
            shown = false;
        }

        public void Destroy() { Hide(); }
    }

    public class InterstitialAd : StandInAd
    {
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { Load(); }

        public void Show()
        {
            // Opens and closes in one call, where a real interstitial stays up until the player
            // closes it.
            Opening();
            Debug.Log("AdMob: interstitial shown");
            Closed();
        }

        public void Destroy() { }
    }

    public class RewardBasedVideoAd : StandInAd
    {
        internal static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        public event EventHandler<EventArgs> OnAdCompleted;
        public event EventHandler<EventArgs> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) { Load(); }

        public void Show()
        {
            // Always rewards, where the real SDK rewards only a video watched to the end.
            Opening();
            Debug.Log("AdMob: rewarded video plays");
            OnAdCompleted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, EventArgs.Empty);
            Closed();
        }
    }
}
