/*
 * Title screen whose buttons switch UIMain.mSTATE to stage select, options or play, and where
 * Escape opens the end dialog if it is not already shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroUI : MonoBehaviour {
	public Button Btn_SelectStage;
	public Button Btn_Option;
	public Button BtnStart;

	public Text Text_StageNum;
	void Start () {
		Btn_SelectStage.onClick.AddListener(() => {
			SoundManager.Instance.Play(SoundManager.Sound._ui_click_basic);
			UIMain.Instance.mSTATE = UIMain.STATE._SELECTSTAGE;
		});

		Btn_Option.onClick.AddListener(() => {
			SoundManager.Instance.Play(SoundManager.Sound._ui_click_basic);
			UIMain.Instance.mSTATE = UIMain.STATE._OPTION;
		});

		((CustomButton)BtnStart).mSound = SoundManager.Sound._ui_click_gamePlay;
		// BtnStart is cast to CustomButton and given the gameplay click sound, so it must be a
		// CustomButton; this listener plays no sound itself.
		BtnStart.onClick.AddListener(() => {
			UIMain.Instance.mSTATE = UIMain.STATE._PLAY;
		});
	}
	public void OnEnable() {
		// Integer division picks the page of ten stages, e.g. stage 23 gives page 2 and stage 10
		// gives page 0.
		UIMain.Instance.mSelectStage.SetPage((UIMain.Instance.nowStage-1)/10);
		Text_StageNum.text = "Stage " + UIMain.Instance.nowStage;
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if (!UIMain.Instance.mEnd.gameObject.activeSelf) {
				StartCoroutine(UIMain.Instance.StateChange(
					null, UIMain.Instance.mEnd.gameObject,
					null, UIMain.Instance.mEnd.transform.GetChild(0).gameObject
				));
			}
		}
	}
}
