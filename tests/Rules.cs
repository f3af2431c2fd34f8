/*
 * Covers the edge rules beneath the jobs on the same Game harness: locked stages, paging limits,
 * replays, the final stage, video and interstitial pacing, ad retries and fallbacks, and two
 * obstacle details. MobileAds.FailLoads makes every AdMob load fail until it is cleared.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>The rules and error paths the jobs rest on, related cases grouped.</summary>
public class Rules : Game
{
    /// <summary>
    /// Clicking dimmed 13 loads no stage; Next on the last page and Prev on the first stay put.
    /// </summary>
    [Fact]
    public void LockedStagesTakeNoClickAndPagingStopsAtBothEnds()
    {
        PlayerPrefs.SetInt("clearStage", 12);
        Start();
        Do("click Btn_SelectStage", "wait 1", "click 13", "wait 0.1");
        Assert.Null(GameObject.Find("FireA"));
        Assert.Contains("\"91\"(dim)", Do("scroll 1", "wait 0.5", "click Btn_Next", "wait 0.5"));
        Assert.Contains("\"01\" \"02\"", Do("scroll 0", "wait 0.5", "click Btn_Prev", "wait 0.5"));
    }

    /// <summary>
    /// Replaying stage 2 with best 5 moves on to stage 3, keeps clearStage at 5 and unlocks no
    /// achievement.
    /// </summary>
    [Fact]
    public void ReplayingAnEarlierStageKeepsTheBestAndGoesOnToTheNext()
    {
        PlayerPrefs.SetInt("clearStage", 5);
        Start();
        Do("click Btn_SelectStage", "wait 1", "click 02", "wait 0.1");
        Merge();
        Assert.Contains("PlayUI \"Stage 3\"", Do("wait 2"));
        Assert.Equal(5, PlayerPrefs.GetInt("clearStage", 0));
        Assert.DoesNotContain("achievement", Log);
    }

    /// <summary>
    /// Clearing stage 100 reports all ten achievements, still shows Stage 100 after 3 s, then
    /// returns to the intro.
    /// </summary>
    [Fact]
    public void ClearingTheLastStageReportsTenAchievementsAndReturnsToTheMenu()
    {
        PlayerPrefs.SetInt("clearStage", 100);
        Start();
        Do("click BtnStart", "wait 0.1");
        Merge();
        Assert.Equal(10, Count("Play Games: achievement unlocked"));
        Assert.Contains("ACHIEVEMENT_ID_10", Log);
        Assert.Contains("PlayUI \"Stage 100\" \"Clear\"", Do("wait 3"));
        Assert.Contains("IntroUI \"Stage 100\"", Do("wait 1"));
    }

    /// <summary>
    /// Failures count across restarts: five, then one more after a restart, makes the sixth.
    /// Closing the offer shows Fail; once the bonus is on, six more failures offer nothing.
    /// </summary>
    [Fact]
    public void TheSixthFailureOffersTheVideoUnlessTheBonusIsOn()
    {
        Start();
        Do("click BtnStart", "wait 0.1");
        Assert.DoesNotContain("VideoUI", Fail(5));
        Assert.Contains("VideoUI", Do("click Btn_Restart", "wait 0.1") + Fail(1));
        string screen = Do("wait 1", "click Btn_Close", "wait 1");
        Assert.Contains("\"Fail\"", screen);
        Assert.DoesNotContain("VideoUI", screen);
        Do("click Btn_Restart", "wait 0.1");
        Assert.Contains("VideoUI", Fail(6));
        Do("wait 1", "click Btn_Video", "wait 1");
        Assert.DoesNotContain("VideoUI", Fail(6));
        Assert.Equal(1, Count("HandleOnAdRewarded event received"));
    }

    /// <summary>
    /// Two videos give exactly two rewards, so the handlers don't pile up across menu trips.
    /// </summary>
    [Fact]
    public void EachVideoRunsTheRewardHandlersOnce()
    {
        Start();
        Do("click BtnStart", "wait 0.1");
        Fail(6);
        Do("wait 1", "click Btn_Video", "wait 1", "click Btn_Menu", "click BtnStart", "wait 0.1");
        Fail(6);
        Do("wait 1", "click Btn_Video", "wait 1");
        Assert.Equal(2, Count("AdMob: rewarded video plays"));
        Assert.Equal(2, Count("HandleOnAdRewarded event received"));
    }

    /// <summary>
    /// Five restarts show no interstitial; the sixth shows one. The three menu returns then add
    /// two: the first and third.
    /// </summary>
    [Fact]
    public void InterstitialsFollowEverySixthRestartAndOddReturnsToTheMenu()
    {
        Start();
        Do("click BtnStart", "wait 0.1");
        for (int i = 0; i < 5; i++)
            Do("click Btn_Restart", "wait 0.1");
        Assert.Equal(0, Count("AdMob: interstitial shown"));
        Do("click Btn_Restart", "wait 0.1");
        Assert.Equal(1, Count("AdMob: interstitial shown"));
        Do("click Btn_Menu", "click BtnStart", "wait 0.1", "click Btn_Menu", "click BtnStart", "wait 0.1", "click Btn_Menu");
        Assert.Equal(3, Count("AdMob: interstitial shown"));
    }

    /// <summary>
    /// All three loads fail at start. Nothing is retried by 49 s, but by 50.5 s the banner and
    /// video have loaded, and the interstitial then comes from AdMob.
    /// </summary>
    [Fact]
    public void FailedAdLoadsAreRetriedAfterFiftySeconds()
    {
        MobileAds.FailLoads = true;
        Start();
        Assert.Equal(3, Count("HandleFailedToReceiveAd"));
        MobileAds.FailLoads = false;
        Do("wait 49");
        Assert.DoesNotContain("AdMob: banner shown", Log);
        Do("wait 1.5");
        Assert.Contains("AdMob: banner shown", Log);
        Assert.Contains("mRewardBasedVideoAd HandleAdLoaded", Log);
        Do("click BtnStart", "wait 0.1", "click Btn_Menu");
        Assert.Contains("AdMob: interstitial shown", Log);
        Assert.DoesNotContain("Tapjoy: Interstitial Video shown", Log);
    }

    /// <summary>
    /// With AdMob still failing, Tapjoy shows the interstitial and the rewarded video, and the
    /// reward still grants ItemEffect.
    /// </summary>
    [Fact]
    public void TapjoyPlacementsStandInWhenAdMobHasNothingLoaded()
    {
        MobileAds.FailLoads = true;
        Start();
        Do("click BtnStart", "wait 0.1", "click Btn_Menu");
        Assert.Contains("Tapjoy: Interstitial Video shown", Log);
        Assert.Equal(2, Count("mInterstitialPlacementLoad"));
        Do("click BtnStart", "wait 0.1");
        Fail(6);
        Do("wait 1", "click Btn_Video", "wait 1");
        Assert.Contains("Tapjoy: Rewarded Video shown", Log);
        Assert.NotNull(GameObject.Find("ItemEffect"));
    }

    /// <summary>
    /// Inside the zone the piece moves 4/60 per 0.02 s wait; after leaving it moves 20/60 again, to
    /// three places.
    /// </summary>
    [Fact]
    public void AVelocityZoneIsUndoneOnTheWayOut()
    {
        Start();
        Do("click BtnStart", "wait 0.1");
        Transform piece = GameObject.Find("FireA").transform;
        Flick(A, "199 166", 0.3);
        Assert.Equal(4f / 60, OneFrame(piece), 3);
        Do("wait 1");
        Assert.Equal(20f / 60, OneFrame(piece), 3);
    }

    float OneFrame(Transform piece)
    {
        float x = piece.position.x;
        Do("wait 0.02");
        return piece.position.x - x;
    }

    [Fact]
    public void AOneWayWallBumpsAPieceWithoutSpeedAlongItsWay()
    {
        // Flicked into the wall, B stops at (1.00, 3.00) with the hit sound. A pull along it then
        // reaches (0.75, 0.58) without passing through.
        Start();
        Do("click BtnStart", "wait 0.1");
        Flick(B, "1721 821", 1);
        Assert.Contains("sound _hit_oneWay", Log);
        Assert.Contains("FireB (1.00, 3.00)", Host.Show());
        Do("click Btn_Restart", "wait 0.1");
        Assert.Contains("FireB (0.75, 0.58)", Flick(B, "1718 854", 0.75));
        Assert.DoesNotContain("_pass_oneWay", Log);
    }
}
