/*
 * Drives the whole game through the Game base class, one behaviour per test. A test may seed
 * PlayerPrefs, then calls Start and feeds scripted clicks, keys, touches, scrolls and waits
 * through Do or the Flick, Merge and Fail helpers. It then asserts on the screen text these return
 * and on Log, which gathers sound, ad, sign-in and analytics lines. Prefs are set before Start or
 * Restart, which reads them again. Log no longer holds the earlier run's lines after a Restart.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One short test a job, in the order of the notes' list.</summary>
public class Jobs : Game
{
    /// <summary>
    /// A fresh install shows Stage 1 with looping music, the banner and sign-in. The first-launch
    /// event is held back until Tapjoy connects during the 0.1 s wait.
    /// </summary>
    [Fact]
    public void StartLoadsProgressMusicBannerAndSendsFirstLaunchOnceConnected()
    {
        Assert.Contains("IntroUI \"Stage 1\"", Start());
        Assert.Contains("sound _Main (loop)", Log);
        Assert.Contains("AdMob: banner shown", Log);
        Assert.Contains("Play Games: signed in", Log);
        Assert.DoesNotContain("Tapjoy: event", Log);
        Do("wait 0.1");
        Assert.True(Log.IndexOf("Tapjoy: connected") < Log.IndexOf("Tapjoy: event Tutorial Funnel / 게임 앱 최초 실행"));

        // With saved progress 7 and music off, the relaunch shows Stage 7, plays no music and
        // doesn't send the first-launch event again.
        PlayerPrefs.SetInt("clearStage", 7);
        PlayerPrefs.SetString("b_Sound_BGM", "False");
        Assert.Contains("IntroUI \"Stage 7\"", Restart());
        Assert.DoesNotContain("sound _Main", Log);
        Assert.DoesNotContain("게임 앱 최초 실행", Log);
    }

    [Fact]
    public void StageSelectShowsUnlockedStagesOnTheCurrentPageAndSnapsAfterASwipe()
    {
        // clearStage 12 puts the best stage on the page of 11 to 20. The select screen opens
        // there, with 13 dimmed, BestStage on button 12 and Background 2 opaque.
        PlayerPrefs.SetInt("clearStage", 12);
        Start();
        string screen = Do("click Btn_SelectStage", "wait 1");
        Assert.Contains("SelectStageUI \"11\" \"12\" \"13\"(dim)", screen);
        Assert.Equal(GameObject.Find("12").transform.position, GameObject.Find("BestStage").transform.position);
        Assert.Equal(1f, GameObject.Find("Background 2").GetComponent<UnityEngine.UI.Image>().color.a);
        // From the 11 page, Prev shows 01 and the swipe brings back 11. Then scroll 0.6 lands on
        // 51 and Next goes to 61, and each move is read after a 0.5 s wait.
        Assert.Contains("\"01\" \"02\"", Do("click Btn_Prev", "wait 0.5"));
        Assert.Contains("\"11\" \"12\"", Do("scroll 0.05 -4000", "wait 0.5"));
        Assert.Contains("\"51\"(dim)", Do("scroll 0.6", "wait 0.5"));
        Assert.Contains("\"61\"(dim)", Do("click Btn_Next", "wait 0.5"));
        Assert.Contains("IntroUI", Do("key Escape", "wait 1"));
        // Host.Show afterwards proves the select panel is gone, not merely behind the intro.
        Assert.DoesNotContain("SelectStageUI", Host.Show());
    }

    [Fact]
    public void AStageButtonLoadsThatStageWithItsBackgroundAndNoBanner()
    {
        PlayerPrefs.SetInt("clearStage", 12);
        Start();
        // Unlocked stage 12 starts with its pieces at rest and the banner hidden. The menu scene
        // stays loaded beside the stage, hence two scenes.
        string screen = Do("click Btn_SelectStage", "wait 1", "click 12", "wait 0.1");
        Assert.Contains("PlayUI \"Stage 12\"", screen);
        Assert.Contains("PlayBG [bg 1]", screen);
        Assert.Contains("FireA (-6.00, -4.00) _NONE", screen);
        Assert.DoesNotContain("ParticleEffect", screen);
        Assert.Contains("AdMob: banner hidden", Log);
        Assert.Equal(2, SceneManager.sceneCount);
    }

    [Fact]
    public void AGrabbedPieceFiresOppositeTheDragAtTheCappedStrength()
    {
        // After touching FireA at x 600, pulling it right to 999 sends it left, from -6.00 to
        // -7.33 within 0.03 s. The hint is then removed and the trail has several points.
        Start();
        Do("click BtnStart", "wait 1.5");
        Assert.Contains("TutorialHint animation plays", Log);
        Assert.Contains("FireA (-6.00, -4.00) _NONE", Do("touch began 600 166"));
        Flick(A, "999 166");
        Assert.Contains("sound _shoot", Log);
        Assert.Contains("FireA (-7.33, -4.00) _FIRE", Do("wait 0.03"));
        Assert.Null(GameObject.Find("TutorialHint"));
        Assert.True(GameObject.Find("FireA").GetComponent<LineRenderer>().positionCount > 1);
    }

    /// <summary>
    /// Each row gives the piece, pull point, seconds run, expected sound (null where none is
    /// checked) and expected text; the trailing comment names the case.
    /// </summary>
    [Theory]
    [InlineData(B, "1321 821", 0.5, "sound _hit_none", "FireB (8.67, 3.00)")] // _NONE
    [InlineData(A, "199 166", 0.5, "sound _pass_velocity_slow", "FireA (-0.27, -4.00)")] // _Velocity
    [InlineData(A, "258 25", 0.5, "sound _pass_oneWay", "FireA (1.05, 3.05)")] // _ONEWAY
    [InlineData(A, "599 166", 0.5, "sound _hit_bounce", "FireA (-1.27, -4.00)")] // _BOUNCE
    [InlineData(A, "399 16", 1, "sound _hit_stick", "FireA (-6.00, 1.75)")] // _STICK
    [InlineData(B, "1521 1021", 0.5, "sound _die", "PlayUI \"Stage 1\" \"Fail\"")] // _DIE
    [InlineData(B, "1521 621", 0.5, "sound _sizeChange_down", "FireB (6.00, 13.00)")] // _SizeChange
    [InlineData(B, "1662 680", 0.5, null, "FireB (2.10, 10.05)")] // _Wind
    public void EachObstacleActsOnAFlickedPiece(string piece, string pull, double seconds, string heard, string seen)
    {
        Start();
        Do("click BtnStart", "wait 0.1");
        Assert.Contains(seen, Flick(piece, pull, seconds));
        if (heard != null)
            Assert.Contains(heard, Log);
    }

    [Fact]
    public void TouchingPiecesMergeClearTheStageAndOpenTheNext()
    {
        // The merge clears stage 1 as Perfect and removes the pieces. Stage 2 loads 2 s later with
        // clearStage saved as 2.
        Start();
        Do("click BtnStart", "wait 0.1");
        string screen = Merge();
        Assert.Contains("PlayUI \"Stage 1\" \"Clear\" \"Perfect\"", screen);
        Assert.DoesNotContain("FireA", screen);
        Assert.Contains("sound _fusion", Log);
        Assert.Contains("PlayUI \"Stage 2\"", Do("wait 2"));
        Assert.Equal(2, PlayerPrefs.GetInt("clearStage", 0));
    }

    [Fact]
    public void BothFiredPiecesLostFailTheStage()
    {
        // Losing A alone leaves the stage running; it fails only once B is lost too.
        Start();
        Do("click BtnStart", "wait 0.1");
        Assert.DoesNotContain("\"Fail\"", Flick(A, "1 166", 2));
        Assert.Contains("PlayUI \"Stage 1\" \"Fail\"", Flick(B, "1521 421", 1));
    }

    [Fact]
    public void WatchingTheOfferedVideoRestartsTheStageWithTheBonus()
    {
        // Six failures bring the video offer instead of the Fail label. Watching it reloads the
        // stage at rest with ItemEffect present.
        Start();
        Do("click BtnStart", "wait 0.1");
        string screen = Fail(6);
        Assert.Contains("VideoUI", screen);
        Assert.DoesNotContain("\"Fail\"", screen);
        screen = Do("wait 1", "click Btn_Video", "wait 1");
        Assert.Contains("AdMob: rewarded video plays", Log);
        Assert.Contains("FireB (6.00, 3.00) _NONE", screen);
        Assert.DoesNotContain("VideoUI", screen);
        Assert.NotNull(GameObject.Find("ItemEffect"));
        Assert.Contains("FireA (8.36, 5.53)", Flick(A, "258 25", 0.75));
    }

    [Fact]
    public void RestartReloadsTheStageAndCountsTheFailure()
    {
        // The restart resets the pieces, and the next clear reports the one retry.
        Start();
        Do("click BtnStart", "wait 0.1");
        Fail(1);
        string screen = Do("click Btn_Restart", "wait 0.1");
        Assert.DoesNotContain("\"Fail\"", screen);
        Assert.Contains("FireB (6.00, 3.00) _NONE", screen);
        Assert.Contains("\"Clear\" \"Retry : 1\"", Merge());
    }

    [Fact]
    public void MenuOrEscapeLeavesPlayForTheIntroWithAnInterstitial()
    {
        // Btn_Menu needs no wait: the same Do already shows the intro with one interstitial.
        // Escape in play also returns, leaving one scene loaded.
        Start();
        Do("click BtnStart", "wait 0.1");
        string screen = Do("click Btn_Menu");
        Assert.Contains("IntroUI \"Stage 1\"", screen);
        Assert.DoesNotContain("FireA", screen);
        Assert.Equal(1, Count("AdMob: interstitial shown"));
        Do("click BtnStart", "wait 0.1");
        Assert.Contains("IntroUI", Do("key Escape"));
        Assert.Equal(1, SceneManager.sceneCount);
    }

    [Fact]
    public void OptionsToggleSoundsAndSignInAndSaveOnClose()
    {
        // Both sound flags are saved as False only when the panel closes.
        Start();
        Do("click Btn_Option", "wait 1", "click toggle_SoundBG", "click toggle_SoundEffect");
        Assert.Contains("sound _Main stopped", Log);
        Do("click toggle_Login", "click Btn_Achievement");
        Assert.Contains("Play Games: signed out", Log);
        Assert.Contains("Play Games: achievements []", Log);
        Assert.Contains("IntroUI", Do("click Btn_Close", "wait 1"));
        Assert.DoesNotContain("OptionUI", Host.Show());
        Assert.Equal("False", PlayerPrefs.GetString("b_Sound_BGM", ""));
        Assert.Equal("False", PlayerPrefs.GetString("b_Sound_EFF", ""));
    }

    [Fact]
    public void EscapeOnTheIntroOpensTheQuitPanel()
    {
        // Escape toggles the quit panel; reopened, its Btn_Exit requests quit.
        Start();
        Assert.Contains("EndUI", Do("key Escape", "wait 1"));
        Assert.DoesNotContain("EndUI", Do("key Escape", "wait 1"));
        Do("key Escape", "wait 1", "click Btn_Exit");
        Assert.True(Frame.QuitRequested);
    }

    [Fact]
    public void TheBannerShowsInMenusOnlyAndClosedAdsAreLoadedAgain()
    {
        // Two interstitial loads: the first, and a new one after the ad shown on leaving play.
        Start();
        Do("click BtnStart", "wait 0.1");
        Assert.Equal("AdMob: banner hidden", LastBannerLine());
        Do("click Btn_Menu");
        Assert.Equal("AdMob: banner shown", LastBannerLine());
        Assert.Equal(2, Count("mInterstitialAd HandleAdLoaded"));
    }

    string LastBannerLine()
    {
        // Carriage returns are stripped so either line ending splits alike; FindLast gives null if
        // no banner line exists.
        string[] lines = Log.Replace("\r", "").Split('\n');
        return System.Array.FindLast(lines, l => l.StartsWith("AdMob: banner"));
    }

    [Fact]
    public void FunnelEventsAreSentOncePerInstall()
    {
        // The stage-1 event goes out once though stage 1 starts twice. After Restart keeps the
        // prefs, no funnel event is sent at all.
        Start();
        Do("click BtnStart", "wait 0.1", "click Btn_Menu", "click BtnStart", "wait 0.1");
        Assert.Equal(1, Count("Tapjoy: event Tutorial Funnel / 스테이지1 최초 플레이"));
        Merge();
        Restart();
        Do("click BtnStart", "wait 0.1");
        Merge();
        Assert.DoesNotContain("Tapjoy: event", Log);
    }

    [Fact]
    public void SoundsFollowTheirFlagsAndThePoolGrows()
    {
        // Four clicks with music off leave four click sounds and four AudioSources.
        PlayerPrefs.SetString("b_Sound_BGM", "False");
        Start();
        Assert.DoesNotContain("sound _Main", Log);
        Do("click Btn_Option", "click Btn_Achievement", "click Btn_Achievement", "click Btn_Achievement");
        Assert.Equal(4, Count("sound _ui_click_basic"));
        Assert.Equal(4, Object.FindObjectsOfType<AudioSource>().Length);
        // With effects off, the two clicks add one click sound; music on then off starts and stops
        // the loop.
        Do("wait 1", "click toggle_SoundEffect", "click Btn_Achievement");
        Assert.Equal(5, Count("sound _ui_click_basic"));
        Do("click toggle_SoundBG", "click toggle_SoundBG");
        Assert.Contains("sound _Main (loop)", Log);
        Assert.Contains("sound _Main stopped", Log);
    }

    [Fact]
    public void AStageOpenedAloneLoadsTheMenuUnderItAndPlays()
    {
        // Opening stage 1-3 directly plays it without the intro and loads main after it, at index
        // 1.
        Start("1-3");
        string screen = Do("wait 0.5");
        Assert.Contains("PlayUI", screen);
        Assert.DoesNotContain("IntroUI", screen);
        Assert.Contains("FireA (-6.00, -4.00) _NONE", screen);
        Assert.Equal("1-3", SceneManager.GetSceneAt(0).name);
        Assert.Equal("main", SceneManager.GetSceneAt(1).name);
    }

    [Fact]
    public void TapjoyGetsEachSceneEventOnce()
    {
        // Over Restart and a stage start, Tapjoy sees two scene loads, main and 1-1, with main
        // still active.
        Start();
        Restart();
        Do("click BtnStart", "wait 0.1");
        Assert.Equal(2, Count("Tapjoy: scene loaded"));
        Assert.Contains("\"name\":\"1-1\"", Log);
        Assert.Contains("open: main, 1-1; active: main", Log);
    }

    [Fact]
    public void TapjoyAsksTheGameForTheFyberUserIdOnceConnected()
    {
        // The user id request must be the very next line after the connection, hence the CR
        // removal.
        Start();
        Do("wait 0.1");
        Assert.Contains("Tapjoy: connected\nTapjoy: Fyber user id \"\"\n", Log.Replace("\r", ""));
    }
}
