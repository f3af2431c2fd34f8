/*
 * Options screen that ties the sound-effect, music and sign-in toggles to shared UIMain flags and
 * the Google Play Games login, and returns to the intro screen on Close or Escape. Each toggle is
 * inverted: isOn means muted or signed out. Sound choices reach PlayerPrefs only through Out.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

public class OptionUI : MonoBehaviour {
	public Button Btn_Close;
	public Toggle toggle_SoundEffect;
	public Toggle toggle_SoundBG;
	public Button Btn_Achievement;
	public Toggle toggle_Login;
	bool b_logining;

	void Start () {
		Btn_Close.onClick.AddListener(() => { Out(); } );
		toggle_SoundEffect.isOn = !UIMain.Instance.b_Sound_EFF;
		toggle_SoundEffect.onValueChanged.AddListener((bool on) => { 
			SoundManager.Instance.Play(SoundManager.Sound._ui_click_basic); 
			UIMain.Instance.b_Sound_EFF = !on; 
		});
		toggle_SoundBG.isOn = !UIMain.Instance.b_Sound_BGM;
		toggle_SoundBG.onValueChanged.AddListener((bool on) => { 
			SoundManager.Instance.Play(SoundManager.Sound._ui_click_basic); 
			UIMain.Instance.b_Sound_BGM = !on; 
			if (UIMain.Instance.b_Sound_BGM) SoundManager.Instance.Play(SoundManager.Sound._Main, true); 
			else SoundManager.Instance.Stop(); 
		});
		Btn_Achievement.onClick.AddListener(() => { SoundManager.Instance.Play(SoundManager.Sound._ui_click_basic); Social.ShowAchievementsUI(); } );
		// b_logining stops a second Authenticate while one is pending. Setting isOn in the
		// callback re-fires this listener when the value changes. b_logining is cleared only after
		// that assignment, so the re-entered call cannot start another login.
		toggle_Login.isOn = !Social.localUser.authenticated;
		toggle_Login.onValueChanged.AddListener((bool on) => { 
			SoundManager.Instance.Play(SoundManager.Sound._ui_click_basic); 
			if (Social.localUser.authenticated) PlayGamesPlatform.Instance.SignOut();
			else if(!b_logining) {
				b_logining = true;
				Social.localUser.Authenticate((bool success) => { 
					toggle_Login.isOn = !success; print("Login " + success); b_logining = false;
				});
			}
		});
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) Out();
	}

	void Out()
	{
        // Out acts only while the options state is current, so a second Escape after leaving does
        // nothing.
        if (UIMain.Instance.mSTATE == UIMain.STATE._OPTION)
        {
            PlayerPrefs.SetString("b_Sound_EFF", UIMain.Instance.b_Sound_EFF.ToString());
            PlayerPrefs.SetString("b_Sound_BGM", UIMain.Instance.b_Sound_BGM.ToString());
            PlayerPrefs.Save();
            UIMain.Instance.mSTATE = UIMain.STATE._INTRO;
            SoundManager.Instance.Play(SoundManager.Sound._ui_click_basic); 
        }
	}
}
