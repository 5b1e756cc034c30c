/*
 * Each frame, sets this Image's fill to the parent JensenMinigame's remaining answer-time
 * fraction, so the fill empties as time runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31.GoKitLite;

[RequireComponent(typeof(Image))]
public class JensenAnswerTimer : MonoBehaviour {
	
	private JensenMinigame _parent;
	private JensenMinigame parent {
		get {
		if(!_parent)
			_parent = GetComponentInParent<JensenMinigame>();
		return _parent;
		}
	}
	
	void Start(){
	}
	
	void Update(){
		GetComponent<Image>().fillAmount = parent.GetTimePercentageRemaining();
	}
}
