/*
 * Drives the main menu flow. The mSTATE setter moves between the intro, stage select, play and
 * option panels, sliding the old panel out and the new one in through the StateChange coroutine.
 * It also restores cleared-stage and sound settings from PlayerPrefs, signs in to Google Play
 * Games, loads the chosen stage as an additive scene, toggles the banner ad, and reports
 * achievements from the cleared stage count. Other scripts reach it through the static Instance.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.UI;

public class UIMain : MonoBehaviour
{
    public enum STATE
    {
        _INTRO,
        _SELECTSTAGE,
        _PLAY,
        _OPTION,
    }

    public RectTransform r_BGImage;

    public IntroUI mIntro;
    public SelectStageUI mSelectStage;
    public PlayUI mPlay;
    public OptionUI mOption;
    public VideoUI mVideoUI;
    public EndUI mEnd;
    public GameObject g_Banner;
    public PlayBG mPlayBG;

    STATE mmSTATE;
    public STATE mSTATE
    {
        get { return mmSTATE; }
        set
        {
            // The previous panel is hidden first, and the chosen target is re-activated at the end
            // of the setter. So the target shows even when StateChange skips its animation because
            // another transition is still running.
            g_preMenuUI.SetActive(false);


            if (value == STATE._INTRO)
            {
                // Coming back from play snaps the intro to the origin with no slide. Coming back
                // from options also fades the option panel's first child.
                if (mmSTATE != STATE._PLAY)
                {
                    if (g_preMenuUI == mOption.gameObject)
                    {
                        StartCoroutine(StateChange(g_preMenuUI, mIntro.gameObject, mOption.transform.GetChild(0).gameObject));
                    }
                    else
                    {
                        StartCoroutine(StateChange(g_preMenuUI, mIntro.gameObject));
                    }
                }
                else
                {
                    mIntro.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    mIntro.gameObject.SetActive(true);
                }

                g_preMenuUI = mIntro.gameObject;
                mmSTATE = value;
                AdControll.Instance.BannerShow();

                g_ParticleEffect.SetActive(true);
                mPlayBG.gameObject.SetActive(false);
            }
            else if (value == STATE._SELECTSTAGE)
            {
                StartCoroutine(StateChange(g_preMenuUI, mSelectStage.gameObject));
                g_preMenuUI = mSelectStage.gameObject;

            }
            else if (value == STATE._PLAY)
            {
         
                AdControll.Instance.BannerHide();
                GoPlay();
                g_preMenuUI = mPlay.gameObject;

                g_ParticleEffect.SetActive(false);
                // Groups stages by tens for the background: stages 1–10 give 0 and 11–20 give 1.
                mPlayBG.BGSet((UIMain.Instance.nowStage - 1) / 10);

                if (nowStage == 1)
                {
                    TapjoyIns.Instance.TrackNewUserFunnelEvent("스테이지1 최초 플레이");
                }
            }
            else if (value == STATE._OPTION)
            {
                StartCoroutine(StateChange(g_preMenuUI, mOption.gameObject,null,mOption.transform.GetChild(0).gameObject));
                g_preMenuUI = mOption.gameObject;
            }

            g_preMenuUI.SetActive(true);
            mmSTATE = value;
          
        }
    }

    [HideInInspector]
    public bool b_Sound_BGM = true;
    [HideInInspector]
    public bool b_Sound_EFF = true;


    int mclearStage = 1;

    /// <summary>
    /// Every assignment writes through to PlayerPrefs immediately, including the reload in Awake,
    /// which stores back the value it just read.
    /// </summary>
    public int clearStage
    {
        get { return mclearStage; }
        set
        {
            PlayerPrefs.SetInt("clearStage", value);
            PlayerPrefs.Save();
            mclearStage = value;
        }
    }

    [HideInInspector]
    public int nowStage = 1; //현재 스테이지

    public int endStage = 100; //총 스테이지
    float autoScrollTime = 0.5f;

    static UIMain _instance;
    /// <summary>
    /// Only searches the loaded scenes and never creates an object, so it returns null when no
    /// UIMain exists.
    /// </summary>
    public static UIMain Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(UIMain)) as UIMain;

                if (!_instance)
                {
                }
            }

            return _instance;
        }
    }

    public bool b_videoItem;

    GameObject g_preMenuUI;

    public void Awake()
    {
        // Touching TapjoyIns.Instance here also creates the persistent Tapjoy object if it does
        // not exist yet.
        TapjoyIns.Instance.TrackNewUserFunnelEvent("게임 앱 최초 실행");

        clearStage = PlayerPrefs.GetInt("clearStage", 1);
        // Sound flags are stored as strings, so bool.Parse throws if the saved text is not true or
        // false.
        b_Sound_EFF = bool.Parse(PlayerPrefs.GetString("b_Sound_EFF","true"));
        b_Sound_BGM = bool.Parse(PlayerPrefs.GetString("b_Sound_BGM","true"));

        nowStage = clearStage;

        // Google Play Games must be initialized and activated before Social.localUser refers to
        // its platform for sign-in.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool success) =>
        {
            print("google Login " + success);
        });
    }

    // Use this for initialization
    void Start()
    {
        nowStage = clearStage;
        mIntro.gameObject.SetActive(true);
        mSelectStage.gameObject.SetActive(false);
        mPlay.gameObject.SetActive(false);
        mOption.gameObject.SetActive(false);

        g_Banner.gameObject.SetActive(false);

        g_preMenuUI = mIntro.gameObject;

        SoundManager.Instance.Play(SoundManager.Sound._Main, true);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void GoPlay()
    {
        // Scene names are built from the stage number, so stage 7 loads "1-7" on top of the menu
        // scene.
        SceneManager.LoadScene("1-" + nowStage, LoadSceneMode.Additive);
    }

    /// <summary>
    /// Switches straight to the play panel without the setter, so there is no slide, banner change
    /// or background update.
    /// </summary>
    public void TempLoad()
    {
        mmSTATE = STATE._PLAY;

        g_preMenuUI = mPlay.gameObject;
        mIntro.gameObject.SetActive(false);
        mPlay.gameObject.SetActive(true);
    }

    public bool b_change = false;
    /// <summary>
    /// Slides g_pre down out of view while g_now rises into place, and optionally fades an alpha
    /// child on each side. Either panel may be null. An alpha object needs its matching panel,
    /// because that panel's RectTransform is reset when the alpha object is given.
    /// </summary>
    public IEnumerator StateChange(GameObject g_pre, GameObject g_now, GameObject g_preAlphaObj = null, GameObject g_nowAlphaObj = null)
    {

        // A call made while b_change is set does nothing, so overlapping transitions are dropped
        // rather than queued.
        if (!b_change)
        {
            b_change = true;
            Transform t_preAlphaObj = null;
            Transform t_nowAlphaObj = null;

            Image i_preAlpha = null;
            Image i_nowAlpha = null;

            Vector3 preAlphaPos = Vector3.zero;
            Vector3 nowAlphaPos = Vector3.zero;

            float nowAlpha = 0.82f;

            if (g_pre)
                g_pre.SetActive(true);

            if (g_now)
                g_now.SetActive(true);

            float fromPos = 0f;
            float toPos = -2000f;


            RectTransform rt_pre = null;
            if (g_pre)
                rt_pre = g_pre.GetComponent<RectTransform>();

            RectTransform rt_now = null;
            if (g_now)
                rt_now = g_now.GetComponent<RectTransform>();

            if (g_preAlphaObj != null)
            {
                t_preAlphaObj = g_preAlphaObj.transform;
                rt_pre.anchoredPosition = new Vector2(0f, 0f);
                preAlphaPos = t_preAlphaObj.transform.position;
                i_preAlpha = g_preAlphaObj.GetComponent<Image>();
            }

            if (g_nowAlphaObj != null)
            {
                t_nowAlphaObj = g_nowAlphaObj.transform;
                rt_now.anchoredPosition = new Vector2(0f, 0f);
                nowAlphaPos = t_nowAlphaObj.transform.position;
                i_nowAlpha = g_nowAlphaObj.GetComponent<Image>();
            }
            
            float t = 0.0f;
            // Holding the mouse button cuts the animation short; the code after the loop still
            // puts both panels in their final positions.
            while (t < autoScrollTime && !Input.GetMouseButton(0))
            {
                float nt = Mathf.Clamp01(t / (autoScrollTime));
                // Sine ease-out: at t = 0.25 s, nt = 0.5 becomes about 0.707. The old panel is
                // then at y ≈ −1414 and the new one at about −586.
                nt = Mathf.Sin(nt * Mathf.PI * 0.5f);
                float y = Mathf.Lerp(fromPos, toPos, nt);
                

                if(rt_pre != null)
                    rt_pre.anchoredPosition = new Vector2(0f, y);

                if (rt_now != null)
                    rt_now.anchoredPosition = new Vector2(0f, toPos - y);

                float alpha = Mathf.Lerp(0f, 1f, nt);
                if (i_preAlpha != null)
                {
                    i_preAlpha.color = new Color(i_preAlpha.color.r, i_preAlpha.color.g, i_preAlpha.color.b, 1 - alpha);
                    // Resetting the world position each frame keeps the faded child fixed on
                    // screen while its parent panel moves.
                    t_preAlphaObj.position = preAlphaPos;
                }
                if (i_nowAlpha != null)
                {
                    // The incoming fade tops out at 0.82 alpha, not fully opaque, and the same
                    // value is set again after the loop.
                    i_nowAlpha.color = new Color(i_nowAlpha.color.r, i_nowAlpha.color.g, i_nowAlpha.color.b, alpha * nowAlpha);
                    t_nowAlphaObj.position = nowAlphaPos;
                }


                yield return 0;
                t += Time.deltaTime;
            }

            

            if (i_preAlpha != null)
            {
                t_preAlphaObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            }

            if (i_nowAlpha != null)
            {
                t_nowAlphaObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                i_nowAlpha.color = new Color(i_nowAlpha.color.r, i_nowAlpha.color.g, i_nowAlpha.color.b, nowAlpha);
            }

            if (rt_pre != null)
            {
                // The old panel is parked 2000 units above the origin before it is hidden.
                rt_pre.anchoredPosition = new Vector2(0f, 2000f);
                g_pre.SetActive(false);
            }

            if (rt_now != null)
            {
                rt_now.anchoredPosition = new Vector2(0f, 0f);
                g_now.SetActive(true);
            }

            b_change = false;
        }
    }

    public GameObject g_ParticleEffect;

    /// <summary>
    /// Reports one achievement at 100% for each full ten stages cleared. For example, clearStage 35
    /// runs i = 10, 20 and 30, giving indices 0, 1 and 2.
    /// </summary>
    public void CheckAchievement()
    {
        string[] achievementIds = { "ACHIEVEMENT_ID_01", "ACHIEVEMENT_ID_02", "ACHIEVEMENT_ID_03",
            "ACHIEVEMENT_ID_04", "ACHIEVEMENT_ID_05", "ACHIEVEMENT_ID_06", "ACHIEVEMENT_ID_07"
            ,"ACHIEVEMENT_ID_08" ,"ACHIEVEMENT_ID_09" ,"ACHIEVEMENT_ID_10"};
        print(Instance.clearStage);
        for (int i = 10; i <= Instance.clearStage; i += 10)
        {
            int achievementIndex = (i - 10) / 10;
            print("achievement_perfect_play_" + achievementIndex+" "+ achievementIds[achievementIndex]);

            Social.ReportProgress(achievementIds[achievementIndex], 100.0f, (bool result) =>
            {
                if (result)
                    Debug.Log("Successfully reported achievement progress");
                else
                    Debug.Log("Failed to report achievement");
            });
        }
    }
}
