using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game Tips state machine
/// This class is a state machine that handles how to display the different 
/// panels of the game tips screen.
/// </summary>
public class Controller_GameTips : StateMachineObject
{
    ///UI
    private Transform UICanvas;
    /// <summary>
    /// One panel per tip; they are found by name in Start, so the scene must keep the names
    /// Panel_Tips_1 to Panel_Tips_4.
    /// </summary>
    private Transform Panel_Tips1;    
    private Transform Panel_Tips2;
    private Transform Panel_Tips3;    
    private Transform Panel_Tips4;

    /// <summary>
    /// initialize the states in the state machine
    /// </summary>
    protected override void InitStates()
    {
        Debug.Log("Game Screen Init States");
        base.InitStates();

        // State names must match the GotoState strings used by the tip buttons; states only move
        // forward from tips1 to tips4.
        AddState(new StateMachine.State("tips1", null, T1Update, T1Begin, T1End));
        AddState(new StateMachine.State("tips2", null, T2Update, T2Begin, T2End));
        AddState(new StateMachine.State("tips3", null, T3Update, T3Begin, T3End));
        AddState(new StateMachine.State("tips4", null, T4Update, T4Begin, T4End));
    }

    /// <summary>
    /// run at the beginning of the scene
    /// </summary>
    protected override void Start()
    {
        base.Start();

        UICanvas = GameObject.Find("Canvas").transform;

        // Find returns null if a panel is renamed, and the trailing .transform then throws here.
        Panel_Tips1 = UICanvas.Find("Panel_Tips_1").transform;
        Panel_Tips2 = UICanvas.Find("Panel_Tips_2").transform;
        Panel_Tips3 = UICanvas.Find("Panel_Tips_3").transform;
        Panel_Tips4 = UICanvas.Find("Panel_Tips_4").transform;

        // Texts are filled in before the first state so the first panel never shows untranslated
        // text.
        ChangeLanguage();

        // Entering tips1 hides panels 2 to 4, so the scene's starting visibility does not matter.
        GotoState("tips1");
    }

    /// <summary>
    /// update called once per frame
    /// </summary>
    protected override void Update()
    {
        base.Update(); //always call this.
    }

    /// <summary>
    /// handle pressing next button in tip 1
    /// </summary>
    public void Tip1ButtonClicked()
    {
        Debug.Log("Controller:GameTips: Tip 1 Clicked.");

        GotoState("tips2");
    }

    /// <summary>
    /// handle pressing next button in tip 2
    /// </summary>
    public void Tip2ButtonClicked()
    {
        Debug.Log("Controller:GameTips: Tip 2 Clicked.");

        GotoState("tips3");
    }

    /// <summary>
    /// handle pressing next button in tip 3
    /// </summary>
    public void Tip3ButtonClicked()
    {
        Debug.Log("Controller:GameTips: Tip 3 Clicked.");

        GotoState("tips4");
    }

    /// <summary>
    /// handle pressing next button in tip 4
    /// </summary> 
    public void Tip4ButtonClicked()
    {
        Debug.Log("Controller:GameTips: Tip 4 Clicked. Game Tips Complete. Loading Rotate.");

        // The last tip leaves the tips screen for the rotate prompt instead of a fifth state.
        Application.LoadLevel("RotateToHorizontal");
    }

    /// <summary>
    /// start of tip 1 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void T1Begin(StateMachine.State beginState, StateMachine.State endState)
    {
        // Only the first state hides every panel; later states rely on the previous End having
        // hidden its own panel.
        Panel_Tips1.gameObject.SetActive(true);
        Panel_Tips2.gameObject.SetActive(false);
        Panel_Tips3.gameObject.SetActive(false);
        Panel_Tips4.gameObject.SetActive(false);
    }

    /// <summary>
    /// end of tip 1 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void T1End(StateMachine.State beginState, StateMachine.State endState)
    {
        Panel_Tips1.gameObject.SetActive(false);
    }

    /// <summary>
    /// tip 1 state update
    /// </summary>
    /// <param name="currentState">The current state.</param>
    protected virtual void T1Update(StateMachine.State currentState)
    {
    }

    /// <summary>
    /// start of tip 2 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void T2Begin(StateMachine.State beginState, StateMachine.State endState)
    {
        // Panel 2 is made visible here while panel 1's End hides it, so only one panel shows when
        // moving forward in order.
        Panel_Tips2.gameObject.SetActive(true);
    }

    /// <summary>
    /// end of tip 2 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void T2End(StateMachine.State beginState, StateMachine.State endState)
    {
        Panel_Tips2.gameObject.SetActive(false);
    }

    /// <summary>
    /// tip 2 state update
    /// </summary>
    /// <param name="currentState">The current state.</param>
    protected virtual void T2Update(StateMachine.State currentState)
    {
    }

    /// <summary>
    /// start of tip 3 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void T3Begin(StateMachine.State beginState, StateMachine.State endState)
    {
        Panel_Tips3.gameObject.SetActive(true);
    }

    /// <summary>
    /// end of tip 3 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void T3End(StateMachine.State beginState, StateMachine.State endState)
    {
        Panel_Tips3.gameObject.SetActive(false);
    }

    /// <summary>
    /// tip 3 state update
    /// </summary>
    /// <param name="currentState">The current state.</param>
    protected virtual void T3Update(StateMachine.State currentState)
    {
    }

    /// <summary>
    /// start of tip 4 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void T4Begin(StateMachine.State beginState, StateMachine.State endState)
    {
        Panel_Tips4.gameObject.SetActive(true);
    }

    /// <summary>
    /// end of tip 4 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void T4End(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    /// <summary>
    /// tip 4 state update
    /// </summary>
    /// <param name="currentState">The current state.</param>
    protected virtual void T4Update(StateMachine.State currentState)
    {
    }
    
    /// <summary>
    /// change the language
    /// determine how to display depending on what we are playing
    /// </summary>
    public static void ChangeLanguage()
    {
        //load the transform of all the objects on this canvas
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        // If panel 1's tip text is missing, this is not the tips canvas, so nothing is changed.
        if (canvasTransform.Find("Panel_Tips_1/ScrollWindow/ScrollContent/Text_TipText") ==null)
        {
            Debug.Log("Couldn't find text on canvas");
            return; //if the transform isn't one of our screens, do nothing.
        }

        //load the text custom to our scene
        Text textElement;
        
        textElement = canvasTransform.Find("Panel_Tips_1/ScrollWindow/ScrollContent/Text_TipText").GetComponent<Text>();
        textElement.text = Localizer.GetText("GameTips_We_Would_Like_To_Share");
        textElement = canvasTransform.Find("Panel_Tips_1/Button_Next/Text").GetComponent<Text>();
        textElement.text = Localizer.GetText("GameTips_Great_Thanks");

        textElement = canvasTransform.Find("Panel_Tips_2/ScrollWindow/ScrollContent/Text_TipText").GetComponent<Text>();
        // Each body joins a heading and a detail line with a newline.
        textElement.text = Localizer.GetText("GameTips_Get_In_The_Zone") + "\n" + Localizer.GetText("GameTips_If_You_Have_Headphones");
        textElement = canvasTransform.Find("Panel_Tips_2/Button_Next/Text").GetComponent<Text>();
        textElement.text = Localizer.GetText("GameTips_OK_Give_Me_A_Sec");

        textElement = canvasTransform.Find("Panel_Tips_3/ScrollWindow/ScrollContent/Text_TipText").GetComponent<Text>();
        textElement.text = Localizer.GetText("GameTips_Play_Like_You_Mean_It") + "\n" + Localizer.GetText("GameTips_Bring_Your_A_Game");
        textElement = canvasTransform.Find("Panel_Tips_3/Button_Next/Text").GetComponent<Text>();
        textElement.text = Localizer.GetText("GameTips_Sure");

        textElement = canvasTransform.Find("Panel_Tips_4/ScrollWindow/ScrollContent/Text_TipText").GetComponent<Text>();
        textElement.text = Localizer.GetText("GameTips_Mind_The_Game") + "\n" + Localizer.GetText("GameTips_Check_Your_Messages_Later");
        textElement = canvasTransform.Find("Panel_Tips_4/Button_Next/Text").GetComponent<Text>();
        textElement.text = Localizer.GetText("GameTips_Sounds_Good");
    }
}
