/*
 * Fills the tutorial panel's two text labels with localized strings, both on Start and whenever
 * the static ChangeLanguage is called; it returns early when the first label is not in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Panel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		ChangeLanguage ();
	}

	public static void ChangeLanguage() {
		if (GameObject.Find ("Canvas/Tutorial_Panel/Tutorial_Text") == null) {
			return;
		}

		Text lblText = GameObject.Find ("Canvas/Tutorial_Panel/Tutorial_Text").GetComponent<Text> ();

		lblText.text = Localizer.GetText ("Make_a_path_to_connect_Red_and_Blue");

		// Only the first label is checked, so Tutorial_Text2 has to exist whenever Tutorial_Text
		// does.
		lblText = GameObject.Find ("Canvas/Tutorial_Panel/Tutorial_Text2").GetComponent<Text> ();

		lblText.text = Localizer.GetText ("Tap_to_Rotate");
	}
}
