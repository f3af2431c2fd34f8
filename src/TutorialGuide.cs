using UnityEngine;
public class TutorialGuide : MonoBehaviour {

	GameObject[] g_tutorial_control;
	PlayerFire[] pf;
	void Start () {
		pf = FindObjectsOfType<PlayerFire>();
		g_tutorial_control = new GameObject[pf.Length];
	}
	void Update () {
		bool b = false;
		// The hint hides as soon as any ball is fired. Destroyed balls are skipped, and once
		// inactive it stays hidden.
		for (int i = 0; i < pf.Length; i++) {
			if (pf[i]) {
				if(pf[i].mSTATE == PlayerFire.STATE._FIRE) {
					b = true;
				}
			}
		}
		if(b) {
			gameObject.SetActive(false);
		}
	}
}
