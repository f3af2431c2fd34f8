/*
 * Exit dialog: the exit button plays a click, hides the dialog and quits the application, while
 * the close button and Escape both leave it through Out.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndUI : MonoBehaviour {
	public Button Btn_Exit;
	public Button Btn_Close;
	void Start () {
		
		Btn_Exit.onClick.AddListener(() => {
			SoundManager.Instance.Play(SoundManager.Sound._ui_click_basic);
			gameObject.SetActive(false);
			Application.Quit();
		});
		
		Btn_Close.onClick.AddListener(() => {
			Out();
		});
	}
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			Out();
		}
	}
	
	/// <summary>
	/// Hands the transition to UIMain.StateChange, run as a coroutine.
	/// </summary>
	void Out() {
		SoundManager.Instance.Play(SoundManager.Sound._ui_click_basic);
		StartCoroutine(
			UIMain.Instance.StateChange(
				gameObject, null, 
				UIMain.Instance.mEnd.transform.GetChild(0).gameObject, null
		));
	}
}
