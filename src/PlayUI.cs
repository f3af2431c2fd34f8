/*
 * In-stage HUD for a scene named "1-" plus the stage number, with the stage label, Restart and
 * Menu buttons and the clear, fail and all-clear messages. Restart and Clear share a per-stage
 * retry count in PlayerPrefs under "stageFail" plus the stage number. Clear uses Invoke to
 * schedule NextStage, which loads the next stage or returns through GoMenu. Counters on restarts,
 * failures and menu exits decide when an interstitial ad or the video panel appears.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;

public class PlayUI : MonoBehaviour {
	public Text Text_StageNum;
	public Button Btn_Restart;
	public Button Btn_Menu;

	public GameObject g_Message_Panel;
	public GameObject g_Text_Clear;
	public GameObject g_Text_Fail;
	public GameObject g_Text_AllClear;
    public Text Text_Retry;

	int failNum = 0;
    int reTryNum = 0;
    int goMenuNum = 0;

	void Start () {
		// OnEnable is called by hand because the component stays enabled, so Unity would not rerun
		// it. Every sixth restart (count above 5) shows an interstitial and resets the counter.
		// The stored retry count for the stage grows by one.
		Btn_Restart.onClick.AddListener(() => { 
            SceneManager.UnloadScene("1-" + UIMain.Instance.nowStage);
            UIMain.Instance.GoPlay();
            OnEnable(); 
            reTryNum++;
            if(reTryNum > 5)
            {
                reTryNum = 0;
                AdControll.Instance.InterstitialShow();
            }
            int failCount = PlayerPrefs.GetInt("stageFail" + UIMain.Instance.nowStage, 0);
            failCount++;
            PlayerPrefs.SetInt("stageFail" + UIMain.Instance.nowStage, failCount);
            PlayerPrefs.Save();
        });
        Btn_Menu.onClick.AddListener(() => { GoMenu(); });
	}

	public void OnEnable()
	{
		Text_StageNum.text = "Stage " + UIMain.Instance.nowStage;
		g_Text_Clear.SetActive(false);
        g_Text_Fail.SetActive(false);
		g_Text_AllClear.SetActive(false);
        Text_Retry.gameObject.SetActive(false);
    }

	void Update () {
		// Escape is ignored while the video panel is open or the clear message shows, so the menu
		// can't be reached during the two-second wait before NextStage.
		if( Input.GetKeyDown(KeyCode.Escape) && !UIMain.Instance.mVideoUI.gameObject.activeSelf && g_Text_Clear.activeSelf == false )
			GoMenu();		
	}
	
	public void UIOff()
	{
		Text_StageNum.gameObject.SetActive(false);
		Btn_Restart.gameObject.SetActive(false);
		Btn_Menu.gameObject.SetActive(false);
	}

	public void UIOn()
	{
		Text_StageNum.gameObject.SetActive(true);
		Btn_Restart.gameObject.SetActive(true);
		Btn_Menu.gameObject.SetActive(true);
    }

	public void Clear()
	{
        TapjoyIns.Instance.TrackNewUserFunnelEvent("스테이지" + UIMain.Instance.nowStage + "클리어");
        g_Message_Panel.SetActive(true);
		Btn_Restart.gameObject.SetActive(false);
		Btn_Menu.gameObject.SetActive(false);
        // 리트라이 출력
        int failCount = PlayerPrefs.GetInt("stageFail" + UIMain.Instance.nowStage, 0);
        Text_Retry.gameObject.SetActive(true);
        if (failCount == 0)
            Text_Retry.text = "Perfect";
        else Text_Retry.text = "Retry : " + failCount;

        g_Text_Clear.SetActive(true);
		// The stored count is zeroed right after it is shown, so the next run of this stage starts
		// from "Perfect".
		Invoke("NextStage", 2f);
        PlayerPrefs.SetInt("stageFail" + UIMain.Instance.nowStage, 0);

        print(UIMain.Instance.nowStage + " " + UIMain.Instance.clearStage);
        // clearStage never drops here. Achievements are checked whenever the cleared stage is at
        // or past it.
        if (UIMain.Instance.nowStage >= UIMain.Instance.clearStage)
        {
            UIMain.Instance.clearStage = UIMain.Instance.nowStage;
            UIMain.Instance.CheckAchievement();
        }
    }

	public void Fail()
	{
		g_Message_Panel.SetActive(true);
        g_Text_Fail.SetActive(true);

        failNum++;
        // On the sixth failure the counter resets. If the video item is unused, the video panel
        // opens through StateChange and the fail text is hidden.
        if (failNum > 5)
        {
            failNum = 0;
            if (!UIMain.Instance.b_videoItem && UnityEngine.Random.Range(0, 1) == 0)
            {
                StartCoroutine(UIMain.Instance.StateChange(null, UIMain.Instance.mVideoUI.gameObject, null, UIMain.Instance.mVideoUI.transform.GetChild(0).gameObject));
                g_Text_Fail.SetActive(false);
            }
        }
	}

	public void VideoFail()
	{
		g_Message_Panel.SetActive(true);
		g_Text_Fail.SetActive(true);
    }

	void NextStage()
	{
		failNum = 0;
		UIMain.Instance.b_videoItem = false;
		// Goes on while later stages remain or every stage is cleared. The last stage then returns
		// to the menu after two more seconds; otherwise the all-clear message shows first.
		if(UIMain.Instance.endStage > UIMain.Instance.nowStage || UIMain.Instance.clearStage == UIMain.Instance.endStage) {
			if(UIMain.Instance.nowStage == UIMain.Instance.endStage)
			{
				Invoke("GoMenu", 2f);
			}
            else
            {
                SceneManager.UnloadScene("1-" + UIMain.Instance.nowStage);
                UIMain.Instance.nowStage++;
                if (UIMain.Instance.nowStage > UIMain.Instance.clearStage)
                {
                    UIMain.Instance.clearStage = UIMain.Instance.nowStage;
                }
                UIMain.Instance.GoPlay();
                Text_StageNum.text = "Stage " + UIMain.Instance.nowStage;
                g_Text_Clear.SetActive(false);
                Btn_Restart.gameObject.SetActive(true);
                Btn_Menu.gameObject.SetActive(true);
                Text_Retry.gameObject.SetActive(false);
                // The background changes every ten stages: stage 10 gives (10 - 1) / 10 = 0, stage
                // 11 gives 1.
                UIMain.Instance.mPlayBG.BGSet((UIMain.Instance.nowStage - 1) / 10);
            }
		} else {
			g_Text_AllClear.SetActive(true);
            Text_Retry.gameObject.SetActive(false);
            g_Text_Clear.SetActive(false);
            Invoke("GoMenu", 2f);
        }
	}

    public void GoMenu()
    {
        UIMain.Instance.b_videoItem = false;
        SceneManager.UnloadScene("1-" + UIMain.Instance.nowStage);
        UIMain.Instance.mSTATE = UIMain.STATE._INTRO;
        goMenuNum++;
        // An interstitial follows the first, third and each odd-numbered return to the menu.
        if ((goMenuNum % 2) == 1)
            AdControll.Instance.InterstitialShow();
        UIOn();
    }
}
