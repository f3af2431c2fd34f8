/*
 * Handles the rewarded-video offer panel. Watching closes the panel, reloads the current stage
 * scene and shows a rewarded video. Closing or pressing Escape hides the panel and tells the play
 * UI the video was not used.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VideoUI : MonoBehaviour
{

    public Button Btn_Video;
    public Button Btn_Close;

    // Use this for initialization
    void Start()
    {
        Btn_Video.onClick.AddListener(() =>
        {
            // The current stage scene is unloaded before GoPlay loads it again additively, so the
            // stage restarts instead of stacking a second copy.
            StartCoroutine(UIMain.Instance.StateChange(gameObject, null, UIMain.Instance.mVideoUI.transform.GetChild(0).gameObject));
            SceneManager.UnloadScene("1-" + UIMain.Instance.nowStage);
            UIMain.Instance.GoPlay();
            SoundManager.Instance.Play(SoundManager.Sound._ui_click_basic, false);

            AdControll.Instance.RewardBasedVideoShow();
        });

        Btn_Close.onClick.AddListener(() =>
        {
            Out();
        });
    }

    // Update is called once per frame
    void Update()
    {
        // Escape acts like the close button on every frame it is pressed while this panel's object
        // is active.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Out();
        }
    }

    void Out()
    {
        SoundManager.Instance.Play(SoundManager.Sound._ui_click_basic, false);
        
        StartCoroutine(UIMain.Instance.StateChange(UIMain.Instance.mVideoUI.gameObject, null, UIMain.Instance.mVideoUI.transform.GetChild(0).gameObject));
        UIMain.Instance.mPlay.VideoFail();
    }
}
