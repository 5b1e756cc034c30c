using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Intro Vertical state machine
/// This class is a state machine that handles how to display the different 
/// parts of the game introduction screen.
/// </summary>
public class Controller_IntroVertical : StateMachineObject
{
    ///UI
    private Transform UICanvas;
    private Transform panelForeground;
    private Transform panel0;
    private Transform panel1;    
    private Transform panel2;
    private Transform panel3;
    private Transform buttonSkip;
    private Transform buttonBack;
    private Transform buttonNext;
    private Transform buttonEnd;

    private Transform gameGrid;
    private Transform buttonReset;

    private ReceiveMessages receiveMessages; //needed to open the new url from javascript
    
    ///Internal variables
    private int currentPanel = 0;
    /// <summary>
    /// Highest panel index; panels run 0 to 3, so Next on panel 3 goes on to login.
    /// </summary>
    private int maxPanels = 3;

    /// <summary>
    /// initialize the states in the state machine
    /// </summary>
    protected override void InitStates()
    {
        Debug.Log("Game Screen Init States");

        base.InitStates();

        AddState(new StateMachine.State("Panel0", null, Panel0Update, Panel0Begin, Panel0End));
        AddState(new StateMachine.State("Panel1", null, Panel1Update, Panel1Begin, Panel1End));
        AddState(new StateMachine.State("Panel2", null, Panel2Update, Panel2Begin, Panel2End));
        AddState(new StateMachine.State("Panel3", null, Panel3Update, Panel3Begin, Panel3End));
    }

    /// <summary>
    /// run at the beginning of the scene
    /// </summary>
    protected override void Start() 
    {
        base.Start();

        // Restores normal speed in case an earlier scene changed the time scale.
        Time.timeScale = 1f; //if the time in the intro was slowed to build suspense - call it back to real-time Time for visible UI;

        UICanvas = GameObject.Find("Canvas").transform;

        panelForeground = UICanvas.Find("Panel_Foreground").transform;
        panel0 = UICanvas.Find("Panel_0").transform;
        panel1 = UICanvas.Find("Panel_1").transform;
        panel2 = UICanvas.Find("Panel_2").transform;
        panel3 = UICanvas.Find("Panel_3").transform;
        buttonSkip = panelForeground.Find("Button_Skip");
        buttonBack = panelForeground.Find("Button_Back");
        buttonNext = panelForeground.Find("Button_Next");
        buttonEnd = panelForeground.Find("Button_End");

        // The demo puzzle lives inside panel 1; its buttons must be named Button_1 to Button_16.
        gameGrid = panel1.Find("ScrollWindow/ScrollContent/Grid");
        buttonReset = panel1.Find("ScrollWindow/ScrollContent/Button_Reset");

        // Assumes a ReceiveMessages object exists in the scene; without it this line throws.
        receiveMessages = GameObject.Find("ReceiveMessages").GetComponent<ReceiveMessages>(); //a parent that should be on all common scenes

        // The state machine starts on panel 0, matching currentPanel's starting value.
        GotoState("Panel0");
    }

    /// <summary>
    /// update called once per frame
    /// </summary>
    protected override void Update()
    {
        base.Update(); //always call this.
    }
    
    public void pressedURL()
    {
        receiveMessages.openURLComplete("selbelor-mm://?jwtToken=YOUR_JWT_TOKEN");
    }

    public void pressedLaunchApp(string appName)
    {
        string appString = String.Empty;

        GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
        Boolean isGameApp = false;

        // Maps a button's app key to the store identifier suffix; unknown keys go to the hub app.
        switch (appName)
        {
            case "selbelor-bb":
                appString = "brigade";
                if(gameInfo.GameName=="Brigade4Business")
                {
                    isGameApp = true;
                }
                break;
            case "selbelor-bbb":
                appString = "brigadeforbusiness";
                if (gameInfo.GameName == "Brigade")
                {
                    isGameApp = true;
                }
                break;
            case "selbelor-mm":
                appString = "maze";
                if (gameInfo.GameName == "MetaMaze")
                {
                    isGameApp = true;
                }
                break;
            case "selbelor-ww":
                appString = "wasabiwaiter";
                if (gameInfo.GameName == "WasabiWaiterMobile")
                {
                    isGameApp = true;
                }
                break;
            default:
                isGameApp = false;
                appString = "hubapp";
                break;
        }

        Debug.Log(appName + " button pressed");

        Debug.Log("android store");

        if(appName=="knackapp")
        {
            // The hub key uses a fixed store address and ignores appString.
            Application.OpenURL("market://details?id=com.example.hubapp");
        }
        else {
            // A market URL opens the Android store listing straight away, with nothing set aside
            // for other platforms.
            string url = "market://details?id=com.example." + appString;
            Debug.Log("url: " + url);
            Application.OpenURL(url);
        }
    }

    public void pressedNext()
    {
        // Next moves forward until the last panel, then leaves for login instead of wrapping
        // around.
        if (currentPanel < maxPanels)
        {
            currentPanel++;
            changeState();
        }
        else
        {
            gotoLogin();
        }
    }

    public void pressedBack()
    {
        // Back does nothing on the first panel.
        if (currentPanel > 0)
        {
            currentPanel--;
            changeState();
        }
        else
        {
        }
    }

    /// <summary>
    /// Keeps the state machine matched to currentPanel; values outside 0 to 3 change nothing.
    /// </summary>
    protected void changeState() { 

        switch(currentPanel)
        {
            case 0:
                GotoState("Panel0");
                break;
            case 1:
                GotoState("Panel1");
                break;
            case 2:
                GotoState("Panel2");
                break;
            case 3:   
                GotoState("Panel3");
                break;
        }
    }

    public void pressedSkip()
    {
        gotoLogin();
    }

    public void pressedEnd()
    {
        gotoLogin();
    }

    public void pressedLogin()
    {
        gotoLogin();
    }

    public void pressedSignup()
    {
        GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
        // Tells the login scene to go on to registration once it loads.
        gameInfo.TransitionToScene = "_register";

        gotoLogin();
    }

    protected void gotoLogin()
    {
        Application.LoadLevel("Login_Vertical");
    }

    /// <summary>
    /// Randomly turn on and off tiles to demonstrate the game
    /// </summary>
    public void resetGame()
    {
        // Creates a new Random instance called rand
        System.Random rand = new System.Random();

        //change all tiles to start off with a clean palette
        for (int i = 1; i <= 16; i++)
        {
            gameGrid.Find("Button_" + i).GetComponent<Button>().image.color = Color.white;
        }

        //apply and random tile flip to make it interesting
        int randomNum = 0;
        string validNumbers = string.Empty;

        for (int i = 0; i < 10; i++)
        {
            // Next's upper bound is exclusive, so tiles 1 to 16 can be picked.
            randomNum = rand.Next(1, 17);
            // A board reached by real clicks can always be solved, since clicking the same tile
            // again undoes it; repeats simply cancel out.
            clickButton(randomNum);
        }

        //once the grid is reset - hide the reset button
        buttonReset.gameObject.SetActive(false);

        Debug.Log("Game is reset");
    }

    /// <summary>
    /// Check whether the grid is in a state that is ready to be reset.
    /// </summary>
    protected void checkBoard()
    {
        Boolean isBoardLit = true;

        for (int i = 1; i <= 16; i++)
        {
            // The board counts as solved only when all 16 tiles are yellow; any tile that is not
            // yellow makes it false.
            isBoardLit = (isBoardLit && (gameGrid.Find("Button_" + i).GetComponent<Button>().image.color == Color.yellow));
        }

        //check if the whole board isly lit
        Debug.Log("Is board fully lit? " + isBoardLit);
        if (isBoardLit)
        {
            //show reset button so users can begin again
            buttonReset.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Toggle the color of the given button between yellow and white
    /// </summary>
    protected void toggleButton(Button buttonToToggle)
    {
        // Only white turns yellow; any other colour, yellow included, turns white.
        if (buttonToToggle.image.color == Color.white)
        {
            buttonToToggle.image.color = Color.yellow;
        }
        else{
            buttonToToggle.image.color = Color.white;
        }
    }

    /// <summary>
    /// The grid is four by four, numbered row by row: tile n touches n-1 and n+1 in the same row
    /// and n-4 and n+4 above and below. For example, clicking 6 flips 2, 5, 7 and 10. The clicked
    /// tile itself is not flipped.
    /// </summary>
    public void clickButton(Int32 buttonNumber)
    {   
        //toggle the button feedback for all users
        switch (buttonNumber)
        {
            // Corner tiles have only two neighbours and edge tiles three.
            case 1:
                toggleButton(gameGrid.Find("Button_2").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_5").GetComponent<Button>());
                break;
            case 2:
                toggleButton(gameGrid.Find("Button_1").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_3").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_6").GetComponent<Button>());
                break;
            case 3:
                toggleButton(gameGrid.Find("Button_2").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_4").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_7").GetComponent<Button>());
                break;
            case 4:
                toggleButton(gameGrid.Find("Button_3").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_8").GetComponent<Button>());
                break;

            case 5:
                toggleButton(gameGrid.Find("Button_1").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_6").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_9").GetComponent<Button>());
                break;
            case 6:
                toggleButton(gameGrid.Find("Button_2").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_5").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_7").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_10").GetComponent<Button>());
                break;
            case 7:
                toggleButton(gameGrid.Find("Button_3").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_6").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_8").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_11").GetComponent<Button>());
                break;
            case 8:
                toggleButton(gameGrid.Find("Button_4").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_7").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_12").GetComponent<Button>());
                break;

            case 9:
                toggleButton(gameGrid.Find("Button_5").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_10").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_13").GetComponent<Button>());
                break;
            case 10:
                toggleButton(gameGrid.Find("Button_6").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_9").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_11").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_14").GetComponent<Button>());
                break;
            case 11:
                toggleButton(gameGrid.Find("Button_7").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_10").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_12").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_15").GetComponent<Button>());
                break;
            case 12:
                toggleButton(gameGrid.Find("Button_8").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_11").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_16").GetComponent<Button>());
                break;
            case 13:
                toggleButton(gameGrid.Find("Button_9").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_14").GetComponent<Button>());
                break;
            case 14:
                toggleButton(gameGrid.Find("Button_10").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_13").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_15").GetComponent<Button>());
                break;
            case 15:
                toggleButton(gameGrid.Find("Button_11").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_14").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_16").GetComponent<Button>());
                break;
            case 16:
                toggleButton(gameGrid.Find("Button_12").GetComponent<Button>());
                toggleButton(gameGrid.Find("Button_15").GetComponent<Button>());
                break;
        }

        // Every click, including the random ones in resetGame, checks the board, so a random
        // shuffle that lands fully lit shows the reset button.
        checkBoard();
    }

    #region panel0State
    /// <summary>
    /// start of panel0 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void Panel0Begin(StateMachine.State beginState, StateMachine.State endState)
    {
        panel0.gameObject.SetActive(true);
        panel1.gameObject.SetActive(false);
        panel2.gameObject.SetActive(false);
        panel3.gameObject.SetActive(false);

        buttonSkip.gameObject.SetActive(true);
        // Back is hidden on the first panel, matching pressedBack doing nothing at index 0.
        buttonBack.gameObject.SetActive(false);
        buttonNext.gameObject.SetActive(true);
        buttonEnd.gameObject.SetActive(false);
    }

    /// <summary>
    /// end of panel0 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void Panel0End(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    /// <summary>
    /// panel0 state update
    /// </summary>
    /// <param name="currentState">The current state.</param>
    protected virtual void Panel0Update(StateMachine.State currentState)
    {
    }
    #endregion

    #region panel1State
    /// <summary>
    /// start of panel1 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void Panel1Begin(StateMachine.State beginState, StateMachine.State endState)
    {
        panel0.gameObject.SetActive(false);
        panel1.gameObject.SetActive(true);
        panel2.gameObject.SetActive(false);
        panel3.gameObject.SetActive(false);

        buttonSkip.gameObject.SetActive(true);
        buttonBack.gameObject.SetActive(true);
        buttonNext.gameObject.SetActive(true);
        buttonEnd.gameObject.SetActive(false);

        // A new random puzzle is dealt each time panel 1 is entered, whether going forward or
        // back.
        resetGame();
    }

    /// <summary>
    /// end of panel1 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void Panel1End(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    /// <summary>
    /// panel1 state update
    /// </summary>
    /// <param name="currentState">The current state.</param>
    protected virtual void Panel1Update(StateMachine.State currentState)
    {
    }
    #endregion

    #region panel2State
    /// <summary>
    /// start of panel2 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void Panel2Begin(StateMachine.State beginState, StateMachine.State endState)
    {
        panel0.gameObject.SetActive(false);
        panel1.gameObject.SetActive(false);
        panel2.gameObject.SetActive(true);
        panel3.gameObject.SetActive(false);

        buttonSkip.gameObject.SetActive(true);
        buttonBack.gameObject.SetActive(true);
        buttonNext.gameObject.SetActive(true);
        buttonEnd.gameObject.SetActive(false);
    }

    /// <summary>
    /// end of panel2 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void Panel2End(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    /// <summary>
    /// panel2 state update
    /// </summary>
    /// <param name="currentState">The current state.</param>
    protected virtual void Panel2Update(StateMachine.State currentState)
    {
    }
    #endregion

    #region panel3State
    /// <summary>
    /// start of panel3 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void Panel3Begin(StateMachine.State beginState, StateMachine.State endState)
    {
        panel0.gameObject.SetActive(false);
        panel1.gameObject.SetActive(false);
        panel2.gameObject.SetActive(false);
        panel3.gameObject.SetActive(true);

        // On the last panel, Skip and Next are replaced by End, which also goes to login.
        buttonSkip.gameObject.SetActive(false);
        buttonBack.gameObject.SetActive(true);
        buttonNext.gameObject.SetActive(false);
        buttonEnd.gameObject.SetActive(true);
    }

    /// <summary>
    /// end of panel3 state
    /// </summary>
    /// <param name="beginState">The state this state started from.</param>
    /// <param name="endState">The state this state will end at.</param>
    protected virtual void Panel3End(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    /// <summary>
    /// panel3 state update
    /// </summary>
    /// <param name="currentState">The current state.</param>
    protected virtual void Panel3Update(StateMachine.State currentState)
    {
    }
    #endregion
}
