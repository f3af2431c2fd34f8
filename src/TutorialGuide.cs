/*
 * Tutorial overlay that hides itself once any PlayerFire present at Start enters the _FIRE state;
 * destroyed balls are skipped.
 */
using UnityEngine;
public class TutorialGuide : MonoBehaviour {

	GameObject[] g_tutorial_control;
	PlayerFire[] playerFires;
	void Start () {
		playerFires = FindObjectsOfType<PlayerFire>();
		g_tutorial_control = new GameObject[playerFires.Length];
	}
	void Update () {
		bool fired = false;
		for (int i = 0; i < playerFires.Length; i++) {
			if (playerFires[i]) {
				if(playerFires[i].mSTATE == PlayerFire.STATE._FIRE) {
					fired = true;
				}
			}
		}
		if(fired) {
			gameObject.SetActive(false);
		}
	}
}
