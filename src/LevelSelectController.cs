/*
 * Hooks every tk2dButton under the LevelUnitHolder object to a single handler. A press loads the
 * level named by that button's Controller_LevelUnit and shows the loading screen. The level is
 * activated once loading reports back. The handler unhooks all the buttons first, so another press
 * cannot start a second load.
 */
using UnityEngine;

public class LevelSelectController : StateMachineObject {

    private GameObject levelUnitHolder;

    protected override void Awake()
    {
        base.Awake();

        // If the holder is missing, Awake returns before any button is hooked, and levelUnitHolder
        // stays null.
        if ((levelUnitHolder = GameObject.Find("LevelUnitHolder")) == null)
        {
            Debug.LogError("LevelSelectScreen doesn't contain a GameObject populated by LevelUnits!");
            return;
        }

        EnableButtons();
    }

    private void HandleClickedLevelUnit(tk2dButton source)
    {
        DisableButtons();

        // Both calls read levelName from the pressed button, so the loading screen shows the same
        // scene that is loading.
        SceneManager_BB.Get().LoadScene(source.GetComponent<Controller_LevelUnit>().levelName, onLevelLoaded, false, false);
        SceneManager_BB.Get().ShowLoadingScreen(source.GetComponent<Controller_LevelUnit>().levelName);
    }

    private void onLevelLoaded(string levelName)
    {
        SceneManager_BB.Get().ActivateScene(levelName);
    }


    /// <summary>
    /// This override does not call base.Update, so the base class's per-frame work does not run for
    /// this controller.
    /// </summary>
    protected override void Update()
    {

    }

    protected void EnableButtons()
    {
        var arButtons = levelUnitHolder.GetComponentsInChildren<tk2dButton>();
        foreach (var curButton in arButtons)
        {
            // Each call adds one more subscription per button, so calling it twice would run the
            // handler twice for every press.
            curButton.ButtonPressedEvent += HandleClickedLevelUnit;
        }
    }
    protected void DisableButtons()
    {
        var arButtons = levelUnitHolder.GetComponentsInChildren<tk2dButton>();
        foreach (var curButton in arButtons)
        {
            curButton.ButtonPressedEvent -= HandleClickedLevelUnit;
        }
    }
}
