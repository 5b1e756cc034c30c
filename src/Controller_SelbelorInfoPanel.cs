using UnityEngine;

/// <summary>
/// Decides on start whether the info panel or the main menu screen is shown. Is also part of the StateMachine.
/// </summary>
public class Controller_SelbelorInfoPanel : StateMachineObject
{
    GameObject selbelorInfoPanel = null;
    GameObject mainMenuScreen = null;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        selbelorInfoPanel = transform.Find("SelbelorInfoPanel").gameObject;
        // Once the panel reports it is complete, the main menu is shown.
        selbelorInfoPanel.GetComponent<Controller_TutorialPanel>().NotifyComplete += IntroComplete;

        mainMenuScreen = transform.Find("MainMenuScreen").gameObject;
        // Without StaticGlobals, or when logged out without GameDataManager, neither object is
        // toggled and both keep their scene state.
        if(StaticGlobals != null)
        {
            UserAuthenticator authenticator = StaticGlobals.GetComponent<UserAuthenticator>();
            if (authenticator.isLoggedIn())
            {
                selbelorInfoPanel.SetActive(false);
                mainMenuScreen.SetActive(true);
            }
            else if (GameDataManager != null)
            {
                // Skip the panel while the countdown until it is shown again is running
                if(GameDataManager.Data.introPanelDelay > 0)
                {
                    GameDataManager.Data.introPanelDelay--;
                    selbelorInfoPanel.SetActive(false);
                    mainMenuScreen.SetActive(true);
                }
                else
                {
                    // Set a new delay
                    GameDataManager.Data.introPanelDelay = Random.Range(2, 4);

                    selbelorInfoPanel.SetActive(true);
                    mainMenuScreen.SetActive(false);
                }
            }
        }
    }

    public void IntroComplete()
    {
        mainMenuScreen.SetActive(true);
    }
}
