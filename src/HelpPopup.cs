using UnityEngine;
using State = StateMachine.State;

/// <summary>
/// Class that controls the movement of the Help Popup.
/// </summary>
public class HelpPopup : StateMachineObject {

	protected GameController gameController;
	
	protected Transform serviceMeter;
	
	/* Type: Flag
	 * Description: Determines whether the popup was triggered in response
	 * 				to a critical issue (like holding a full dish when you
	 * 				hadn't cooked it).
	 */
	protected bool critical;
	
	/* Type: Getter
	 * Description: Returns whether the Help Popup was triggered in response
	 * 				to a critical issue.
	 */
	public bool Critical
	{
			// Cleared only by emptyPopupText; nothing here passes isCritical as true.
			get { return critical; }
	}
	
	/* Type: Const
	 * Description: How the Help Popup should look when the User finally 
	 * 				picks the right choice.  It will then disappear.
	 */
	public const string SUCCESS_TEXT = "Nice.";
	
	/* Component */
	protected TextMesh helpText;
	
	/* Type: Logic Helper
	 * Description: Sets up the Help Popup in its hidden area.
	 */
	public void init()
	{
			gameController = GameObject.Find("GameController").GetComponent<GameController>();
			helpText = transform.Find("HelpText").GetComponent<TextMesh>();
			helpText.text = SUCCESS_TEXT;
			GotoState("Hide");
	}
			
	/* Type: Triggered Callback
	 * Description: Called by Game Controller when help must be displayed.
	 */
	public bool fillPopupText(string errorText, 
		bool isCritical = false)
	{
			/* Show Help Text
			 * Description: The help text is shown when no other help is
			 * 				displayed, or when the current help is critical
			 * 				and the new one isn't.
			 */
			if ((critical && !isCritical) || (helpText.text == SUCCESS_TEXT))
			{
					/* Display Help Text*/
					critical = isCritical;
					helpText.text = errorText;
			
					/* Translate */
					helpText.text = helpText.text.Replace("\\n", "\n");
					Debug.Log("*****SHOWING CONFUSION POPUP");
					GotoState("Show");
					return true;
			}
			return false;
	}
	
	/* Type: Triggered Callback
	 * Description: Called by Game Controller when help must be hidden.
	 */
	public bool emptyPopupText(string errorText)
	{
			// Only hides when the shown text is exactly this message, so one detector result
			// cannot dismiss a different prompt.
			if (helpText.text ==  
				errorText.Replace("\\n", "\n"))
			{
					helpText.text = SUCCESS_TEXT;
					critical = false;
				Debug.Log("*****HIDING CONFUSION POPUP");
					GotoState("Hide");
					return true;
			}
			return false;
		
	}
	
	/* Type: Initialization
	 * Description: Initializes all of the states, setting up the entry
	 * 				and exit points for each one, and calling the parent init.
	 */
	protected override void InitStates()
	{
			base.InitStates();
			
			AddState(new State("Show", null, ShowUpdate, ShowBegin, ShowEnd));
			AddState(new State("Hide", null, HideUpdate, HideBegin, HideEnd));
	}
	
	/* Type: Initialization Helper
	 * Description: Moves the Help Popup from its hidden spot towards its visible
	 * 				area.
	 */
	protected virtual void ShowBegin(State beginState, State endState)
	{
			Vector3 movementTarget = new Vector3(-1f, -1.35f, 0);
			
			iTween.MoveTo(base.gameObject, 
					      iTween.Hash("position", movementTarget, 
						  			  "easetype", iTween.EaseType.linear, 
						              "time", 0.4f));
	}
	
	/* Type: Completion Helper
	 * Description: Moves the Help Popup from its visible area back to its
	 * 				hidden location, keeping it dismissed until it is next
	 * 				shown.
	 */
	protected virtual void ShowEnd(State beginState, State endState)
	{
			Vector3 movementTarget = new Vector3(-1f, -4.2f, 0);
			
			iTween.MoveTo(base.gameObject, 
					      iTween.Hash("position", movementTarget, 
						  			  "easetype", iTween.EaseType.linear, 
						              "time", 0.4f));
	}
	
	/* Type: Update Helper
	 * Description: After move is complete, can't do anything.
	 */
	protected virtual void ShowUpdate(State currentState)
	{
		
	}
	
	/* Type: Initialization Helper
	 * Description: N/A -- no initialization required.
	 */
	protected virtual void HideBegin(State beginState, State endState) {}
	
	/* Type: Completion Helper
	 * Description: N/A -- no completion required.
	 */
	protected virtual void HideEnd(State beginState, State endState) {}
	
	/* Type: Update Helper
	 * Description: N/A -- no update required.
	 */
	protected virtual void HideUpdate(State currentState) {}
	
	protected override void Start()
	{
		base.Start();
		serviceMeter = GameObject.Find("UI/ServiceMeter").GetComponent<Transform>();
	}
	
	protected override void Update() { base.Update(); }
}
