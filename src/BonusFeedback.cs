using UnityEngine;
using System.Collections;

/// <summary>
/// Popup that shows a star gain or loss and a message, then removes itself from the game
/// controller's bonus list and is destroyed.
/// </summary>
public class BonusFeedback : MonoBehaviour {
	
	protected GameController gameController;

	protected StarMeter satisfactionMeter;
	protected TextMesh feedbackText;
	protected TextMesh plusOrMinusText;

	// Use this for initialization
	protected virtual void Start () {
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
		satisfactionMeter = transform.Find("Satisfaction/StarMeter").GetComponent<StarMeter>();
		feedbackText = transform.Find("FeedbackText").GetComponent<TextMesh>();
		plusOrMinusText = transform.Find("Satisfaction/PlusOrMinusText").GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	protected virtual void Update () {
	
	}

	//input: an amount to determine whether the star meter goes up or down and how much
	//		 and the feedback message for the player, e.g. "The customer loved it"
	public void showFeedback(float starsBonus, string feedbackTextValue){

		// showFeedback can run before Start on a freshly spawned popup, so the child lookups are
		// repeated here when still unset.
		if (satisfactionMeter == null){
			satisfactionMeter = transform.Find("Satisfaction/StarMeter").GetComponent<StarMeter>();
			feedbackText = transform.Find("FeedbackText").GetComponent<TextMesh>();
			plusOrMinusText = transform.Find("Satisfaction/PlusOrMinusText").GetComponent<TextMesh>();
		}

		//show a partial or full star, changing the amount of stars displayed in the CustomerMeter 
		//x/5 in this case is the fraction of a star that the customer will gain or lose
		satisfactionMeter.displayStars(System.Math.Abs(starsBonus/5.0f));

		//set the string of the feedback
		feedbackText.text = feedbackTextValue;

		//if it's a +, set the color to green, else set the color to red
		if(starsBonus > 0){
			// Only the negative case rewrites the sign text; a positive bonus keeps whatever "+"
			// text the child already holds.
			plusOrMinusText.color = Color.green;
			feedbackText.color = Color.green;
		}
		else if(starsBonus < 0){
			plusOrMinusText.text = "-";
			plusOrMinusText.color = Color.red;
			feedbackText.color = Color.red;
		}

		// Each call starts its own timer, and each timer removes one entry from the bonus list.
		StartCoroutine(waitForDeath(1.5f));

	}
	
	//waits for the duration of the feedback before killing the feedback
	IEnumerator waitForDeath(float duration) {
		yield return new WaitForSeconds(duration);

		// Assumes this popup is the oldest entry in the list; popups must expire in the order they
		// were added.
		gameController.bonuses.RemoveAt(0);
		this.gameObject.active = false;
		// Deactivated at once so it vanishes, then destroyed two seconds later.
		Destroy(this.gameObject, 2);
	}
}
