/*
 * Persistent sound player: one instance survives scene loads, maps each Sound value to a clip and
 * plays it on a reusable pool of AudioSources that starts with three and grows when all are busy.
 * Play checks UIMain's BGM or effect toggle first, according to the loop flag.
 */
using System.Collections.Generic;
using UnityEngine;


public class SoundManager : MonoBehaviour {
	public enum Sound {
		_NONE = -1,
		_Main,
		_ui_click_basic,
		_ui_click_gamePlay,
		_shoot,
		_fusion,
		_die,
		_sizeChange_up,
		_sizeChange_down,
		_hit_none,
		_hit_bounce,
		_hit_stick,
		_pass_oneWay,
		_hit_oneWay,
		_pass_velocity_slow,
		_pass_velocity_fast,
		_ui_stageClear,
		//
		_END
	};
	static SoundManager _instance;
	public static SoundManager Instance {
		get {
			if (!_instance) {
				_instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			}
			return _instance;
		}
	}
	public List<AudioClip> AudioClipList;
	public Dictionary<Sound, AudioClip> soundDic = new Dictionary<Sound, AudioClip>();

	List<AudioSource> mAudioSource = new List<AudioSource>();
	public void Awake() {
		SoundManager[] managers = FindObjectsOfType(typeof(SoundManager)) as SoundManager[];
		// When more than one SoundManager exists, this one is destroyed immediately.
		if (managers != null && managers.Length > 1) {
			DestroyImmediate(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}
	void Start () {
		// Clips are matched to enum values by list index, so AudioClipList must hold at least 16
		// clips in enum order. _NONE gets no entry.
		for (int i = 0; i < (int)Sound._END; i++) {
			soundDic.Add((Sound) i, AudioClipList[i]);
		}

		for (int i = 0; i < 3; i++) {
			MakeAudioSource();
		}
	}
	void MakeAudioSource() {
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		mAudioSource.Add(source);
		
	}
	public void Play(Sound mSound, bool b_loop = false) {
		if(b_loop) {
			if(!UIMain.Instance.b_Sound_BGM) {
				return;
			}
		} else {
			if(!UIMain.Instance.b_Sound_EFF) {
				return;
			}
		}

		// Uses the first idle source. If all are playing, e.g. three busy, i reaches 3, and a new
		// source is appended and used.
		int i = 0;
		do {
			if (i == mAudioSource.Count) {
				MakeAudioSource();
				break;
			}
			if (mAudioSource[i].isPlaying) {
				i ++;
			} else {
				break;
			}
		} while (true);
		
		mAudioSource[i].loop = b_loop;
		mAudioSource[i].clip = soundDic[mSound];
		mAudioSource[i].volume = 1;
		mAudioSource[i].Play();

	}
	public void Stop() {
		for (int i = 0; i < mAudioSource.Count; i++) {
			mAudioSource[i].Stop();
		}
	}
}
