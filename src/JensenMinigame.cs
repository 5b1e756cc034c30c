/*
 * Runs a timed pick-the-vowel minigame. After the base fade-in calls Begin, the buttons are laid
 * out and cleared and the instruction bubble shrinks. Holding JensenButtonHome past a random time
 * calls StartJensenMinigame, whose bubble tweens end in InitializeJensenQuestion filling the
 * buttons and starting the answer countdown. A JensenButton click goes to ButtonPressed: a right
 * answer disables the buttons and calls Complete 0.75 s later, while a wrong answer or the
 * countdown reaching zero runs Begin again. The countdown in Update, the timer image and these
 * paths share promptActive and answerTimeLeft.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Prime31.GoKitLite;

public class JensenMinigame : MinigameController {

	public float ButtonTimeMin;
	public float ButtonTimeMax;
	public float AnswerTime;
	float answerTimeLeft;
	bool promptActive;
	float buttonTime;

	public int Choices;
	public Rect ButtonBounds;

	public Text JensenInstructions;
	public JensenButtonHome HomeButton;

	public List<JensenButton> Buttons;

	public Text InstructionPrefix;
	public Text InstructionPrompt;

	public Image InstructionBubble;
	public Image InstructionBubbleBackground;

	public Text CorrectText;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// The countdown only runs between the question appearing and an answer or reset.
		if(promptActive) {
			answerTimeLeft -= Time.deltaTime;
			if(answerTimeLeft <= 0) {
				restartJensenGame();
			}
		}
	}

	public override void StartMinigameTransition(FrozenBlocker blocker) {
		base.StartMinigameTransition(blocker);
		// Sets the bubbles' starting scales before the fade-in. Begin tweens back to these same
		// scales, so a restart after the bubble has grown shrinks it again.
		InstructionBubble.transform.localScale = Vector3.zero;
		InstructionBubbleBackground.transform.localScale = Vector3.one * 0.15f;
	}

	public override void Begin() {
		base.Begin();
		ArrangeChoices();

		foreach(JensenButton button in Buttons) {
			button.Reset();
		}
		HomeButton.ResetState();
		CorrectText.gameObject.SetActive(false);
		InstructionPrefix.gameObject.SetActive(false);
		InstructionPrompt.gameObject.SetActive(false);
		InstructionBubble.gameObject.SetActive(true);
		InstructionBubbleBackground.gameObject.SetActive(true);

		Prime31.GoKitLite.GoKitLite.instance.scaleTo(InstructionBubble.transform, .5f, Vector3.zero, 0, null, false);
		Prime31.GoKitLite.GoKitLite.instance.scaleTo(InstructionBubbleBackground.transform, .5f, Vector3.one * 0.15f, 0, null, false);

		JensenInstructions.gameObject.SetActive(true);

		promptActive = false;
		answerTimeLeft = AnswerTime;
	}

	public override void Complete() {
		base.Complete();
	}

	public void ArrangeChoices() {
		// With too few buttons the layout is skipped and the warning logged;
		// InitializeJensenQuestion still needs Buttons to hold at least Choices entries.
		if(Choices > Buttons.Count) {
			Debug.LogWarning("More choices than available buttons! Add more buttons or reduce number of choices");
			return;
		}

		float height = ButtonBounds.height;
		float width = ButtonBounds.width;

		foreach(JensenButton button in Buttons) {
			button.gameObject.SetActive(false);
		}

		for(int i=0;i<Choices;i++) {
			Buttons[i].gameObject.SetActive(true);
			Vector3 newPosition = new Vector3();
			// Places the buttons on an arc across ButtonBounds. iPercent runs 0..1, x moves
			// linearly and y = y0 + 4h·p(1−p), which peaks in the middle. With Choices 3, x 0, y
			// 0, width 200 and height 100, the positions are (0,0), (100,100) and (200,0).
			float iPercent = i / ((Choices - 1) * 1f);

			newPosition.x = ButtonBounds.x + iPercent * width;
			newPosition.y = ButtonBounds.y + (-4 * height * iPercent * iPercent) + (4 * height * iPercent);
			newPosition.z = 0;
			Buttons[i].GetComponent<RectTransform>().anchoredPosition = newPosition;
		}
	}

	public void RandomizeButtonTime() {
		// Float Range includes both ends, so the hold time lies within [ButtonTimeMin,
		// ButtonTimeMax].
		buttonTime = UnityEngine.Random.Range(ButtonTimeMin, ButtonTimeMax);
	}

	public bool CheckButtonTime(float time) {
		if(time >= buttonTime) {
			return true;
		}
		return false;
	}

	public void HomeButtonPressed() {
		JensenInstructions.gameObject.SetActive(false);
	}

	public void HomeButtonUp() {
	}

	public float GetTimePercentageRemaining() {
		// Returns 1 when a question starts and falls to 0; for example, AnswerTime 5 with 2 left
		// gives 0.4.
		return answerTimeLeft / AnswerTime;
	}

	public void StartJensenMinigame() {
		// The background grows first and then reveals the prompt text. The bubble starts 0.25 s
		// later, and the question is set up only when its tween ends.
		Prime31.GoKitLite.GoKitLite.instance.scaleTo(InstructionBubbleBackground.transform, .5f, Vector3.one, 0, GoKitLiteEasing.Cubic.EaseOut, false).setCompletionHandler( t => {
			InstructionPrefix.gameObject.SetActive(true);
			InstructionPrompt.gameObject.SetActive(true);
		});

		Prime31.GoKitLite.GoKitLite.instance.scaleTo(InstructionBubble.transform, .5f, Vector3.one, .25f, GoKitLiteEasing.Cubic.EaseOut, false).setCompletionHandler( t => {
			InitializeJensenQuestion();
		});
	}

	private void InitializeJensenQuestion() {
		promptActive = true;
		// Only the Vowel test is chosen here, so the prompt and both answer lists come from the
		// Vowel cases.
		JensenTestType test = JensenTestType.Vowel;
		switch(test) {
		case JensenTestType.Vowel :
			InstructionPrompt.text = String.Format("{0}!", Localizer.GetText("Vowel"));
			break;
		}

		// Integer Range excludes the upper bound, so the correct slot is 0..Choices-1. Each of the
		// other Choices-1 slots takes one of the eight shuffled consonants, which limits Choices
		// to 9.
		int correctPosition = UnityEngine.Random.Range(0, Choices);

		var corrects = getCorrectAnswers(test);
		var incorrects = getIncorrectAnswers(test);

		for(int i=0;i<Choices;i++) {
			var jensenButton = Buttons[i];

			// Taking and removing the head of each shuffled list keeps every button's letter
			// different.
			if(i != correctPosition) {
				jensenButton.SetButton(incorrects[0], false);
				incorrects.RemoveAt(0);
			}
			else {
				jensenButton.SetButton(corrects[0], true);
				corrects.RemoveAt(0);
			}
		}
	}

	public void ButtonPressed(bool Correct) {
		if(Correct) {
			completeJensenGame();
		}
		else {
			restartJensenGame();
		}
	}

	private void restartJensenGame() {
		Begin();
	}

	private void completeJensenGame() {
		// Clears the prompt and shows the Correct text. Resetting promptActive stops the
		// countdown, and disabling the buttons blocks further answers during the 0.75 s before
		// Complete.
		InstructionPrefix.text = string.Empty;
		InstructionPrompt.text = string.Empty;
		CorrectText.gameObject.SetActive(true);
		CorrectText.text = String.Format("{0}!", Localizer.GetText("Correct"));

		Prime31.GoKitLite.GoKitLite.instance.scaleTo(InstructionBubbleBackground.transform, .5f, Vector3.zero, 0, null, false);

		promptActive = false;
		answerTimeLeft = AnswerTime;
		for(int i=0;i<Choices;i++) {
			var jensenButton = Buttons[i];
			var button = jensenButton.GetComponent<Button>();
			button.interactable = false;
		}

		Invoke("Complete", 0.75f);
	}

	private List<string> getIncorrectAnswers(JensenTestType test) {
		var incorrects = new List<string>();
		switch(test) {
		case JensenTestType.Vowel :
			incorrects.Add("B");
			incorrects.Add("C");
			incorrects.Add("D");
			incorrects.Add("F");
			incorrects.Add("G");
			incorrects.Add("H");
			incorrects.Add("J");
			incorrects.Add("K");
			break;
		}
		// Shuffled so that each question draws the letters in a new order.
		Utility.RandomizeArray(incorrects);
		return incorrects;	
	}

	private List<string> getCorrectAnswers(JensenTestType test) {
		var corrects = new List<string>();
		switch(test) {
		case JensenTestType.Vowel : 
			corrects.Add("A");
			corrects.Add("E");
			corrects.Add("I");
			corrects.Add("O");
			corrects.Add("U");
			break;
		}
		Utility.RandomizeArray(corrects);
		return corrects;
	}

	private enum JensenTestType {
		Vowel,
		Shape
	}
}
