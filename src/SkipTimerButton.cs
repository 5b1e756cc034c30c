/*
 * Shows the time left before a level can be skipped. Once that time reaches zero, a click runs the
 * level outro; earlier clicks punch-scale the text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Prime31.GoKitLite;

public class SkipTimerButton : MonoBehaviour {

	public Button button;
	public Text text;

	// Use this for initialization
	void Start () {
	}
	
	public void OnClick() {
		GameObject soundObject = GameObject.Find("SoundManager_MM");
		SoundManager_MM soundManager = soundObject != null ? soundObject.GetComponent<SoundManager_MM>() : null;
		// The click sound plays only when a SoundManager_MM object exists.
		if ( soundManager != null ) {
			soundManager.PlaySound(SoundManager_MM.SoundType.GenClick_01);
		}
		if(GameController_MM.Instance.TimeToSkip <= 0){
			GameController_MM.Instance.DoLevelOutro();
		} else {
			Prime31.GoKitLite.GoKitLite.instance.scaleTo(text.transform, 0.5f, new Vector3(1.2f,1.2f,1), 0, GoKitLiteEasing.Elastic.Punch, false);
		}
	}

	// Update is called once per frame
	void Update () {
		float time = GameController_MM.Instance.TimeToSkip;

		if(time <= 0){
			text.text = string.Empty;
		} else {
			// Formats minutes and zero-padded seconds; for example, 75.4 gives "1:15".
			text.text = Mathf.FloorToInt(time / 60) +  ":" + Mathf.FloorToInt(time % 60).ToString("00");
		}
	}
}
