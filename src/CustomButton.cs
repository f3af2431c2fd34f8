/*
 * Unity UI button that tracks hover in Oncursor and, on click, plays its mSound and raises
 * onCustomClick with itself, unless UIMain reports b_change.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class CustomButton : Button {	
	public class MyIntEvent : UnityEvent<CustomButton> { }

	public System.Action CallbackOnPointerDown;
	public System.Action CallbackOnPointerUp;

	/// <summary>
	/// True between pointer enter and pointer exit.
	/// </summary>
	public bool Oncursor;
	public AudioClip onClickSound;
	public SoundManager.Sound mSound = SoundManager.Sound._ui_click_basic;

	/// <summary>
	/// Listeners receive the clicked button itself.
	/// </summary>
	public MyIntEvent onCustomClick = new MyIntEvent();

	public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData) {
		base.OnPointerDown(eventData);
	}
	public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData) {
		base.OnPointerUp(eventData);
	}
	public override void OnMove(UnityEngine.EventSystems.AxisEventData eventData) {
		base.OnMove(eventData);
	}
	public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData) {
		base.OnSelect(eventData);
	}
	public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData) {
		base.OnPointerEnter(eventData);
		Oncursor = true;

	}
	public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData) {
		base.OnPointerExit(eventData);
		Oncursor = false;
	}
	public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) {
		base.OnPointerClick(eventData);
		// The base call has already fired onClick, so only the sound and onCustomClick are held
		// back while b_change is set; setting mSound to _NONE turns off just the sound.
		if(!UIMain.Instance.b_change) {
			if(mSound != SoundManager.Sound._NONE) {
				SoundManager.Instance.Play(mSound);
			}
			onCustomClick.Invoke(this);
		}
	}
}
