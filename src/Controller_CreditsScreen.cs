/*
 * Fills the credits screen with localized text when the scene starts. Start resets the time scale,
 * asks the Logger on the StaticGlobals object to retry failed batches, then calls ChangeLanguage.
 * ChangeLanguage finds text elements by fixed paths under the Canvas object and picks the title,
 * version string and disclaimer from the game name in GameInfo.
 */
using UnityEngine;
using UnityEngine.UI; //need this for the text

/// <summary>
/// Controller_CreditsScreen displays version number and credits for the application.
/// </summary>
public class Controller_CreditsScreen : StateMachineObject
{
	/// <summary>
    /// run at the beginning of the scene
    /// </summary>
	protected override void Start()
	{
		base.Start();
		
        Debug.Log("time scale: " + Time.timeScale);
        // Back to normal speed, so a scene entered with time slowed or paused still runs in real
        // time; the logs around this show the value before and after.
        Time.timeScale = 1f;
        Debug.Log("time scale: " + Time.timeScale);

        // Needs a StaticGlobals object with a Logger in the scene; if Find returns null, the
        // GetComponent call throws.
        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
		logger.RetryFailedBatches();

        ChangeLanguage();
	}

    /// <summary>
    /// update called once per frame
    /// </summary>
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// handle pressing cancel button to return
    /// </summary>
    public void CancelButtonClicked()
    {
        Application.LoadLevel("Common_FrontEnd");
    }

    public static void ChangeLanguage()
    {
        GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();

        //load the transform of all the objects on this canvas
        Transform canvasTransform = GameObject.Find("Canvas").transform;

        // Stops before any text is set when the canvas has no credits scroll content.
        if (canvasTransform.Find("Panel_Credits/ScrollWindow/ScrollContent")==null)
        {
            return;
        }
        
        Text textElement;
        Text version;
        Text disclaimer;

        //load the text custom to our scene
        textElement = canvasTransform.Find("Panel_Credits/Button_Cancel/Text").GetComponent<Text>();
        textElement.text = Localizer.GetText("Back");

        textElement = canvasTransform.Find("Panel_Credits/ScrollWindow/ScrollContent/Text_Title1").GetComponent<Text>();
        version = canvasTransform.Find("Panel_Credits/ScrollWindow/ScrollContent/Text_Title2").GetComponent<Text>();
        disclaimer = canvasTransform.Find("Panel_Credits/ScrollWindow/ScrollContent/Text_Title3").GetComponent<Text>();

        // Exact, case-sensitive name match; two names share the second branch, and a name matching
        // none leaves title, version and disclaimer as authored in the scene.
        if (gameInfo.GameName == "WasabiWaiterMobile")
            {

            textElement.text = Localizer.GetText("WW_Title");
            version.text = "v1.15.08";
            // Two localized lines joined by a newline: the trademark notice, then the Unity
            // credit.
            disclaimer.text = string.Format("{0}\n{1}", Localizer.GetText("Dashi_Dash_are_trademarks_owned_by_Selbelor"),
                                                         Localizer.GetText("Created_with_Unity"));
            }
        else if (gameInfo.GameName == "BalloonBrigade" || gameInfo.GameName == "BalloonBrigade4Business")
        {
            textElement.text = Localizer.GetText("BB_Title");
            version.text = "v1.09.01";
            disclaimer.text = string.Format("{0}\n{1}", Localizer.GetText("Bomba_Blitz_are_trademarks_owned_by_Selbelor"),
                                                        Localizer.GetText("Created_with_Unity"));
        }
        else if (gameInfo.GameName == "MetaMaze")
        {
            textElement.text = Localizer.GetText("Meta_Maze");
            version.text = "v1.07.00";
            disclaimer.text = string.Format("{0}\n{1}", Localizer.GetText("Meta_Maze_are_trademarks_owned_by_Selbelor"),
                                                        Localizer.GetText("Created_with_Unity"));
        }

        }
    }
