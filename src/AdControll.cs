/*
 * Runs the game's ads through Google Mobile Ads (banner, interstitial and rewarded video), with
 * Tapjoy placements as the second choice for the two full-screen formats. Start initialises the
 * SDK, starts the three AdMob loads, subscribes to Tapjoy's static placement events and starts
 * coroutines that request two placements once Tapjoy is connected. One set of AdMob handlers
 * serves all three ad objects and tells them apart by comparing the sender with the stored
 * references, so a loaded flag changes only for the object that raised the event. Failed AdMob
 * loads are retried after 50 seconds, closed or dismissed ads are reloaded at once, and the banner
 * is shown only while UIMain is not in _PLAY.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TapjoyUnity;
using GoogleMobileAds.Api;
using GoogleMobileAds;
using System;

/// <summary>
/// Lazy singleton component whose public entry points are BannerShow, BannerHide, InterstitialShow
/// and RewardBasedVideoShow; all state lives in the fields below.
/// </summary>
public class AdControll : MonoBehaviour
{


    BannerView mBannerView;
    InterstitialAd mInterstitialAd;
    RewardBasedVideoAd mRewardBasedVideoAd;
    /// <summary>
    /// Set by HandleOnAdLoaded for the matching ad and cleared when that ad is closed or retried;
    /// the Show methods check these before touching the ad objects.
    /// </summary>
    bool b_BannerLoaded;
    bool b_InterstitialLoaded;
    bool b_RewardBasedVideoLoaded;

    string appId = "YOUR_ADMOB_APP_ID";
    string adBannerId = "YOUR_ADMOB_BANNER_UNIT_ID";
    string adInterstitialId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    string adRewardBasedVideoId = "YOUR_ADMOB_REWARDED_VIDEO_UNIT_ID";

    /// <summary>
    /// These placements are created only after Tapjoy connects, so they stay null until then; the
    /// two loaded flags below guard every ShowContent call.
    /// </summary>
    TJPlacement mInterstitialPlacement;
    TJPlacement mRewardedVideoPlacement;
    bool b_InterstitialPlacementLoaded;
    bool b_RewardedVideoPlacementLoaded;

    /// <summary>
    /// b_CaulyBanner is set when the AdMob banner fails and cleared by CaulyBannerFail; the two
    /// showing flags stop BannerShow from showing a banner that is already marked as visible.
    /// </summary>
    bool b_CaulyBanner;
    bool b_CaulyBannerShowing;
    bool b_AdmobBannerShowing;

    int hideCount;

    private static AdControll _instance;
    public static AdControll Instance
    {
        get
        {
            // Unity's bool conversion treats a destroyed component as false, so a destroyed
            // instance is looked up again; if the scene has none, a new empty GameObject gets one,
            // and its Start then runs the whole ad setup.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(AdControll)) as AdControll;
                if (!_instance)
                {
                    GameObject obj = new GameObject();
                    _instance = obj.AddComponent<AdControll>();
                }
            }
            return _instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The SDK is initialised with the app id before the banner, interstitial and rewarded
        // video are requested.
        MobileAds.Initialize(appId);

        BannerLoad();
        InterstitialLoad();
        RewardBasedVideoLoad();

        // Tapjoy's placement events are static, so these handlers receive events for every
        // placement and match them against the two stored placements by reference.
        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentShow += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest += HandleOnRewardRequest;

        // Both coroutines poll Tapjoy.IsConnected frame by frame, so Start returns without waiting
        // for the connection.
        StartCoroutine(InterstitialPlacementLoad());
        StartCoroutine(RewardedVideoPlacementLoad());
        // b_BannerLoaded is normally still false at this point, so the banner appears later, when
        // HandleOnAdLoaded calls BannerShow again.
        BannerShow();

    }

    #region Cauly
    void ShowCaulyBanner()
    {
    }
    /// <summary>
    /// Reaches the current Android activity through UnityPlayer.currentActivity and calls its
    /// HideBanner method, which the activity is expected to define; the UnityPlayer class handle is
    /// disposed as soon as the activity is fetched.
    /// </summary>
    void HideCaulyBanner()
    {
        print("HideCaulyBanner");
        AndroidJavaObject m_AndroidPluginObj;
        AndroidJavaClass _androidJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (_androidJC != null)
        {
            m_AndroidPluginObj = _androidJC.GetStatic<AndroidJavaObject>("currentActivity");
            _androidJC.Dispose();

            if (m_AndroidPluginObj == null)
            {
                print("m_AndroidPluginObj is null");
            }
            else
            {
                print("m_AndroidPluginObj");
                m_AndroidPluginObj.Call("HideBanner");
            }
        }
        else
        {
            print("_androidJC is null");
        }
    }
    /// <summary>
    /// Same activity lookup as HideCaulyBanner, but it calls the activity's LoadBanner method.
    /// </summary>
    void LoadCaulyBanner()
    {
        print("LoadCaulyBanner");
        AndroidJavaObject m_AndroidPluginObj;
        AndroidJavaClass _androidJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (_androidJC != null)
        {
            m_AndroidPluginObj = _androidJC.GetStatic<AndroidJavaObject>("currentActivity");
            _androidJC.Dispose();

            if (m_AndroidPluginObj == null)
            {
                print("m_AndroidPluginObj is null");
            }
            else
            {
                print("m_AndroidPluginObj");
                m_AndroidPluginObj.Call("LoadBanner");
            }
        }
        else
        {
            print("_androidJC is null");
        }
    }
    /// <summary>
    /// Logs the message and clears both Cauly flags, so BannerShow and BannerHide then treat that
    /// banner as absent.
    /// </summary>
    void CaulyBannerFail(string msg)
    {
        print(msg);
        b_CaulyBannerShowing = false;
        b_CaulyBanner = false;
    }
    #endregion


    #region Admob
    private void BannerLoad()
    {
        print("BannerLoad");

        // Each call builds a new BannerView and wires fresh handlers to it; callers destroy the
        // previous view first (AdmobRetry, HandleOnAdClosed), and from then on only this instance
        // matches sender == mBannerView.
        mBannerView = new BannerView(adBannerId, AdSize.SmartBanner, AdPosition.Bottom);
        // Called when an ad request has successfully loaded.
        mBannerView.OnAdLoaded += HandleOnAdLoaded;
        // Called when an ad request failed to load.
        mBannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        // Called when an ad is clicked.
        mBannerView.OnAdOpening += HandleOnAdOpened;
        // Called when the user returned from the app after an ad click.

        mBannerView.OnAdClosed += HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        mBannerView.OnAdLeavingApplication += HandleOnAdLeavingApplication;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        mBannerView.LoadAd(request);
    }

    private void InterstitialLoad()
    {
        print("InterstitialLoad");
        // The interstitial is built and loaded only when the field is null; callers null it before
        // calling, so a call made while an interstitial object exists does nothing.
        if(mInterstitialAd == null)
        {
            mInterstitialAd = new InterstitialAd(adInterstitialId);
            // Called when an ad request has successfully loaded.
            mInterstitialAd.OnAdLoaded += HandleOnAdLoaded;
            // Called when an ad request failed to load.
            mInterstitialAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            // Called when an ad is clicked.
            mInterstitialAd.OnAdOpening += HandleOnAdOpened;
            // Called when the user returned from the app after an ad click.

            mInterstitialAd.OnAdClosed += HandleOnAdClosed;
            // Called when the ad click caused the user to leave the application.
            mInterstitialAd.OnAdLeavingApplication += HandleOnAdLeavingApplication;

            AdRequest request = new AdRequest.Builder().Build();
            mInterstitialAd.LoadAd(request);
        }
    }

    void RewardBasedVideoLoad()
    {
        print("RewardBasedVideoLoad");
        if (mRewardBasedVideoAd == null)
        {
            // RewardBasedVideoAd.Instance is a shared object rather than one built here, so the
            // field only keeps a reference to it for the sender comparisons.
            mRewardBasedVideoAd = RewardBasedVideoAd.Instance;

            mRewardBasedVideoAd.OnAdLoaded += HandleOnAdLoaded;
            mRewardBasedVideoAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;

            mRewardBasedVideoAd.OnAdOpening += HandleOnAdOpened;
            mRewardBasedVideoAd.OnAdClosed += HandleOnAdClosed;

            mRewardBasedVideoAd.OnAdLeavingApplication += HandleOnAdLeavingApplication;

            mRewardBasedVideoAd.OnAdCompleted += HandleOnAdCompleted;
            mRewardBasedVideoAd.OnAdRewarded += HandleOnAdRewarded;
        }
        // The handlers are added once; every call (first load, retry, reload after a close) loads.
        AdRequest request = new AdRequest.Builder().Build();
        // Unlike the banner and interstitial, the unit id is passed on every load, because the
        // shared instance is not constructed with one.
        mRewardBasedVideoAd.LoadAd(request, adRewardBasedVideoId);
    }
    #endregion
    /// <summary>
    /// While UIMain is in _PLAY, the AdMob banner is hidden on every frame, whatever BannerShow did
    /// before. Once b_videoItem is true and an InGameManager exists, OnVideoItem(true) is sent to
    /// each non-null PlayerFire; the flag is not reset here, so this repeats every frame while it
    /// stays true.
    /// </summary>
    private void Update()
    {
        if (mBannerView != null && UIMain.Instance.mSTATE == UIMain.STATE._PLAY)
        {
            mBannerView.Hide();
            hideCount--;
        }
        if (UIMain.Instance.b_videoItem && InGameManager.Instance != null)
        {
            for (int i = 0; i < InGameManager.Instance.mPlayerFire.Length; i++)
            {
                if(InGameManager.Instance.mPlayerFire[i] != null)
                {
                    InGameManager.Instance.mPlayerFire[i].OnVideoItem(true);
                }
            }
        }
    }

    /// <summary>
    /// The sender is compared by reference with the three stored ads to pick the flag to set; for
    /// the banner it also calls BannerShow, which still returns early during _PLAY.
    /// </summary>
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received ");

        if (sender == mBannerView)
        {
            print("mBannerView HandleAdLoaded event received ");
            b_BannerLoaded = true;
            BannerShow();
        }
        else if(sender == mInterstitialAd)
        {
            print("mInterstitialAd HandleAdLoaded event received ");
            b_InterstitialLoaded = true;
        }else if(sender == mRewardBasedVideoAd)
        {
            print("mRewardBasedVideoAd HandleAdLoaded event received ");
            b_RewardBasedVideoLoaded = true;
        }
    }

    /// <summary>
    /// A banner failure sets b_CaulyBanner and calls BannerShow, which shows only the AdMob banner
    /// and only when b_BannerLoaded is set. Every failure, for any of the three ads, schedules
    /// AdmobRetry with the same sender after 50 seconds.
    /// </summary>
    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print(sender + " HandleFailedToReceiveAd event received with message: " + args.Message);
        if (sender == mBannerView)
        {
            b_CaulyBanner = true;
            BannerShow();
        }
        StartCoroutine(ReTryDelay(sender));
    }

    /// <summary>
    /// The banner and interstitial get new objects: the old banner is destroyed, and the
    /// interstitial reference is nulled so that InterstitialLoad builds a new one. The rewarded
    /// video reuses the shared instance and simply loads again. A sender that no longer matches any
    /// field, for example a banner replaced before the 50 seconds ran out, is ignored.
    /// </summary>
    void AdmobRetry(object sender)
    {
        if (sender == mBannerView)
        {
            b_BannerLoaded = false;
            mBannerView.Destroy();
            BannerLoad();
        }
        else if (sender == mInterstitialAd)
        {
            b_InterstitialLoaded = false;
            mInterstitialAd = null;
            InterstitialLoad();
        }
        else if (sender == mRewardBasedVideoAd)
        {
            RewardBasedVideoLoad();
        }
    }

    IEnumerator ReTryDelay(object sender)
    {
        // WaitForSeconds counts scaled time, so the 50-second wait stretches if Time.timeScale is
        // lowered.
        yield return new WaitForSeconds(50.0f);
        AdmobRetry(sender);
    }

    IEnumerator CaulyReTryDelay()
    {
        yield return new WaitForSeconds(50.0f);
        ShowCaulyBanner();
    }

    /// <summary>
    /// Any BannerView sender is hidden, matched by its type name, even one that is no longer
    /// mBannerView; during _PLAY the current banner also goes through BannerHide, which clears the
    /// showing flags.
    /// </summary>
    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
        if (sender.GetType().Name.Contains("BannerView"))
        {
            var view = (BannerView)sender;
            if (view != null)
            {
                view.Hide();
            }
        }
        if (sender == mBannerView && UIMain.Instance.mSTATE == UIMain.STATE._PLAY)
        {
            BannerHide();
        }
    }

    /// <summary>
    /// Repeats only the _PLAY branch of HandleOnAdOpened, without the hide by type name.
    /// </summary>
    public void HandleOnAdOpening(object sender, EventArgs args)
    {
        print("HandleOnAdOpening event received");
        if (sender == mBannerView && UIMain.Instance.mSTATE == UIMain.STATE._PLAY)
        {
            BannerHide();
        }
    }

    /// <summary>
    /// A closed banner is destroyed and rebuilt, so it must load and pass through HandleOnAdLoaded
    /// before BannerShow can show it again. A closed interstitial is destroyed, nulled and
    /// reloaded, so every shown interstitial is replaced by a new object.
    /// </summary>
    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
        if(sender == mBannerView)
        {
            b_AdmobBannerShowing = false;
            mBannerView.Destroy();
            BannerLoad();
        }else if(sender == mInterstitialAd)
        {
            mInterstitialAd.Destroy();
            b_InterstitialLoaded = false;
            mInterstitialAd = null;
            InterstitialLoad();
        }else if(sender == mRewardBasedVideoAd)
        {
            b_RewardBasedVideoLoaded = false;
            // RewardBasedVideoAd.Instance is shared and keeps its handlers, so only a new load is
            // requested.
            RewardBasedVideoLoad();
        }
    }

    /// <summary>
    /// Completion or reward of the rewarded video sets UIMain.Instance.b_videoItem, which Update
    /// then turns into OnVideoItem(true) calls.
    /// </summary>
    public void HandleOnAdCompleted(object sender, EventArgs args)
    {
        print("HandleOnAdCompleted event received");
        if (sender == mRewardBasedVideoAd)
        {
            UIMain.Instance.b_videoItem = true;
        }
    }

    /// <summary>
    /// Polls once per frame until InGameManager.Instance is found, then sends OnVideoItem(true)
    /// once to every entry of mPlayerFire.
    /// </summary>
    IEnumerator OnVideoItem()
    {
        while(InGameManager.Instance == null)
        {
            yield return 0;
        }

        for (int i = 0; i < InGameManager.Instance.mPlayerFire.Length; i++)
        {
            InGameManager.Instance.mPlayerFire[i].OnVideoItem(true);
        }
    }

    /// <summary>
    /// Sets the same flag as HandleOnAdCompleted, so a video that raises both events still ends
    /// with the same single true flag.
    /// </summary>
    public void HandleOnAdRewarded(object sender, EventArgs args)
    {
        print("HandleOnAdRewarded event received");

        if (sender == mRewardBasedVideoAd)
        {
            UIMain.Instance.b_videoItem = true;
        }
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    /// <summary>
    /// Three gates: nothing during _PLAY, nothing while either banner is already marked as showing,
    /// and a show only once the AdMob banner has loaded. Example: the banner loads in the menu, so
    /// it is shown and b_AdmobBannerShowing is set; a second call then returns at the second check.
    /// </summary>
    public void BannerShow()
    {
        if (UIMain.Instance.mSTATE == UIMain.STATE._PLAY)
            return;
        if (b_CaulyBannerShowing || b_AdmobBannerShowing)
            return;
        if (UIMain.Instance.mSTATE != UIMain.STATE._PLAY && b_BannerLoaded)
        {
            print("AdmobBannerShowing");
            mBannerView.Show();
            b_AdmobBannerShowing = true;
        }
    }
    /// <summary>
    /// Hides the AdMob banner, or calls the native HideBanner, only for whichever banner is flagged
    /// as showing.
    /// </summary>
    public void BannerHide()
    {
        print("Hide");
        if (b_AdmobBannerShowing)
        {
            print("AdmobBannerHide");
            if (mBannerView != null)
            {
                mBannerView.Hide();
            }
        }
        if (b_CaulyBannerShowing)
        {
            print("HideCaulyBanner");
            HideCaulyBanner();
        }

        // Both flags are cleared, so BannerShow shows the banner again on the way back to the menu.
        b_AdmobBannerShowing = false;
        b_CaulyBannerShowing = false;
    }

    /// <summary>
    /// AdMob comes first and Tapjoy only if AdMob has nothing loaded; with neither loaded the call
    /// does nothing. No flag is cleared here, because the close and dismiss handlers clear the
    /// flags and reload.
    /// </summary>
    public void InterstitialShow()
    {
        if (b_InterstitialLoaded)
        {
            mInterstitialAd.Show();
        }
        else if (b_InterstitialPlacementLoaded)
            mInterstitialPlacement.ShowContent();
    }


    /// <summary>
    /// Same order as InterstitialShow. On the Tapjoy path b_videoItem is set before the content
    /// plays, while the AdMob path waits for the completed or rewarded event.
    /// </summary>
    public void RewardBasedVideoShow()
    {
        print("b_RewardBasedVideoLoaded " + b_RewardBasedVideoLoaded + " b_RewardedVideoPlacementLoaded " + b_RewardedVideoPlacementLoaded);
        if (b_RewardBasedVideoLoaded)
        {
            mRewardBasedVideoAd.Show();
        }
        else if (b_RewardedVideoPlacementLoaded)
        {
            UIMain.Instance.b_videoItem = true;
            mRewardedVideoPlacement.ShowContent();
        }
        else
        {
            print("RewardedVideo is null");
        }
    }


    /// <summary>
    /// Yields one frame at a time until Tapjoy reports a connection, then creates a new placement
    /// and requests content; the result arrives through HandlePlacementRequestSuccess or
    /// HandlePlacementRequestFailure. Each call replaces the stored placement.
    /// </summary>
    IEnumerator InterstitialPlacementLoad()
    {
        while (!Tapjoy.IsConnected)
            yield return 0;
        print("mInterstitialPlacementLoad");
        mInterstitialPlacement = TJPlacement.CreatePlacement("Interstitial Video");
        mInterstitialPlacement.RequestContent();
    }

    /// <summary>
    /// Same flow as InterstitialPlacementLoad, for the rewarded placement.
    /// </summary>
    IEnumerator RewardedVideoPlacementLoad()
    {
        while (!Tapjoy.IsConnected)
            yield return 0;
        print("mRewardedVideoPlacementLoad");
        mRewardedVideoPlacement = TJPlacement.CreatePlacement("Rewarded Video");
        mRewardedVideoPlacement.RequestContent();
    }


    /// <summary>
    /// Placements are matched by reference, so an event from a placement that has since been
    /// replaced changes no flag.
    /// </summary>
    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementRequestSuccess" + placement.GetName());
        if (placement == mInterstitialPlacement)
        {
            b_InterstitialPlacementLoaded = true;
        }
        else if (placement == mRewardedVideoPlacement)
        {
            b_RewardedVideoPlacementLoaded = true;
        }
    }
    /// <summary>
    /// Clears the matching flag; no new request is made here.
    /// </summary>
    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        Debug.Log("C#: HandlePlacementRequestFailure");
        Debug.Log("C#: Request for " + placement.GetName() + " has failed because: " + error);
        if (placement == mInterstitialPlacement)
        {
            b_InterstitialPlacementLoaded = false;
        }
        else if (placement == mRewardedVideoPlacement)
        {
            b_RewardedVideoPlacementLoaded = false;
        }
    }
    public void HandlePlacementContentReady(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentReady" + placement.GetName());
    }
    public void HandlePlacementContentShow(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentShow" + placement.GetName());
    }
    /// <summary>
    /// When a placement is dismissed, its flag is cleared and a new placement is created and
    /// requested, so the next show uses fresh content.
    /// </summary>
    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentDismiss" + placement.GetName());

        if (placement == mInterstitialPlacement)
        {
            b_InterstitialPlacementLoaded = false;
            StartCoroutine(InterstitialPlacementLoad());
        }
        else if (placement == mRewardedVideoPlacement)
        {
            b_RewardedVideoPlacementLoaded = false;
            StartCoroutine(RewardedVideoPlacementLoad());
        }

    }

    /// <summary>
    /// Logs the request and marks it Completed; this method does no purchase handling.
    /// </summary>
    private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string _productId)
    {
        Debug.Log("C#: HandleOnPurchaseRequest" + placement.GetName());
        Debug.Log(request.requestID + " " + request.token);
        Debug.Log("productId " + _productId);
        request.Completed();
    }


    /// <summary>
    /// Logs and marks the reward request Completed; itemId and quantity are not applied to the game
    /// here.
    /// </summary>
    private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
    {
        Debug.Log("C#: HandleOnRewardRequest" + placement.GetName());
        Debug.Log(request.requestID + " " + request.token);
        Debug.Log("itemId " + itemId + "  quantity");
        request.Completed();
    }
}
