/*
 * Represents one answer choice in the Jensen minigame. The minigame gives it a label and a correct
 * flag, and a click reports that flag back to the nearest ancestor JensenMinigame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JensenButton : MonoBehaviour {

	private JensenMinigame _parent;
	private JensenMinigame parent {
		get {
			if(!_parent)
				_parent = GetComponentInParent<JensenMinigame>();
			return _parent;
		}
	}

	public Text ButtonLabel;
	public Image ButtonImage;

	public bool Correct;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnClick() {
		parent.ButtonPressed(Correct);
	}

	/// <summary>
	/// Resets first so that only the label is shown again and the image stays hidden.
	/// </summary>
	public void SetButton(string text, bool correct) {
		Reset();
		ButtonLabel.gameObject.SetActive(true);
		ButtonLabel.text = text;
		Correct = correct;
	}

	public void Reset() {
		Correct = false;
		ButtonLabel.gameObject.SetActive(false);
		ButtonImage.gameObject.SetActive(false);
	}
}
