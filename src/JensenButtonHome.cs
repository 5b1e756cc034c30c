/*
 * The home button must be held to start a Jensen round. Each press picks a new random hold time
 * and Update adds up the held time; once it reaches that time the round starts and the button
 * locks until ResetState.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JensenButtonHome : Button {

	public Image PressedIndicator;

	private JensenMinigame _parent;
	private JensenMinigame parent {
		get {
			if(!_parent)
				_parent = GetComponentInParent<JensenMinigame>();
			return _parent;
		}
	}

	float buttonPressTime;
	bool buttonDown;


	protected void Update () {
		if(buttonDown) {
			buttonPressTime += Time.deltaTime;
			if(parent.CheckButtonTime(buttonPressTime)) {
				parent.StartJensenMinigame();
				interactable = false;
				buttonDown = false;
			}
		}
	}

	public void ResetState() {
		interactable = true;
	}

	/// <summary>
	/// Only an interactable button starts a hold, and each hold counts from zero against a freshly
	/// randomized threshold.
	/// </summary>
	public override void OnPointerDown(PointerEventData eventData) {
		base.OnPointerDown(eventData);
		if(interactable) {
			parent.HomeButtonPressed();
			parent.RandomizeButtonTime();
			buttonPressTime = 0f;
			buttonDown = true;
		}

	}

	/// <summary>
	/// Leaving the button counts as releasing it, so the hold must be unbroken.
	/// </summary>
	public override void OnPointerExit(PointerEventData eventData) {
		base.OnPointerExit(eventData);
		buttonDown = false;
		parent.HomeButtonUp();
	}

	public override void OnPointerUp(PointerEventData eventData) {
		base.OnPointerUp(eventData);
		buttonDown = false;
		parent.HomeButtonUp();
	}
}
