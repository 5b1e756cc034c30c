using UnityEngine;

/// <summary>
/// On the "LevelSelect" object with the LevelSelectMapManager: a level unit on the maps opens the
/// level window (the manager's template) in front of the map in view, showing the level's saved
/// results. Only one window is open at a time; the window's Cancel closes it.
/// </summary>
public class Controller_LevelSelect : MonoBehaviour
{
    // How far in front of the maps the window sits, so its buttons are hit before the units.
    public float windowDepth = -5f;

    private LevelSelectWindow levelSelectWindow;

    void Start()
    {
        foreach (Controller_LevelUnit unit in GetComponentsInChildren<Controller_LevelUnit>())
        {
            tk2dButton button = unit.GetComponent<tk2dButton>();
            if (button != null)
            {
                button.ButtonPressedEvent += showLevelSelectWindow;
            }
        }
    }

    private void showLevelSelectWindow(tk2dButton source)
    {
        hideLevelSelectWindow();

        LevelSelectWindow template = GetComponent<LevelSelectMapManager>().levelSelectWindowTemplate;
        Vector3 position = Camera.main.transform.position;
        position.z = windowDepth;
        // A child of the maps' manager, which closes it when the map changes.
        levelSelectWindow = Instantiate(template, position, Quaternion.identity);
        levelSelectWindow.transform.parent = transform;

        string levelName = source.GetComponent<Controller_LevelUnit>().levelName;
        levelSelectWindow.setLevel(levelName, Localizer.GetText(levelName), string.Empty);
    }

    public void hideLevelSelectWindow()
    {
        if (levelSelectWindow != null)
        {
            Destroy(levelSelectWindow.gameObject);
        }
        levelSelectWindow = null;
    }
}
