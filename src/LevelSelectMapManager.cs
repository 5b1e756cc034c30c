using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Responsible for swapping/sliding between maps on the level select screen
/// </summary>
public class LevelSelectMapManager : MonoBehaviour {

    // Collection of the maps that are allowed to be swapped between
    private LevelSelectMap[] levelSelectMaps;

    // Currently active map
    private LevelSelectMap selectedMap;
    /// <summary>
    /// Always a valid index into levelSelectMaps, because updateSelectedMap ignores out-of-range
    /// values.
    /// </summary>
    private int selectedMapIndex;

    // Reference to the popup level description window
    public LevelSelectWindow levelSelectWindowTemplate;

    // The tweener explicitly managing the choice/pan between map targets, so it can be managed/stopped if needed
    private Tweener cameraPositionTweener;

	// Use this for initialization
	protected void Start ()
    {
        // Setup the list of maps to pull from
        levelSelectMaps = transform.GetComponentsInChildren<LevelSelectMap>();

        // Set the currently selected map to the first map
        updateSelectedMap(0);

        // Register Finger Gesture swipes
        InputListener oInputListener = GetComponent<InputListener>();
        if (oInputListener != null)
        {
            oInputListener.OnFingerSwipe += handleFingerSwipe;
            oInputListener.OnFingerDown += handleFingerDown;
        }
        else
        {
            Debug.LogWarning("LevelSelectMapManager has no input listener");
        }
	}

    //set the current map
    private void updateSelectedMap(int newSelectedMapIndex)
    {
        // Swiping past the first or last map gives null, so the selection stays where it is.
        LevelSelectMap newSelectedMap = newSelectedMapIndex >= 0 && newSelectedMapIndex < levelSelectMaps.Length ? levelSelectMaps[newSelectedMapIndex] : null;

        // If the new map is valid
        if (newSelectedMap == null)
            return;

        // Set the new map as the selected map
        selectedMapIndex = newSelectedMapIndex;
        selectedMap = newSelectedMap;

        // Destroy all other level description windows
        LevelSelectWindow[] oLevelSelectWindows = transform.GetComponentsInChildren<LevelSelectWindow>();
        foreach (LevelSelectWindow oLevelSelectWindow in oLevelSelectWindows)
            Destroy(oLevelSelectWindow.gameObject);

        // If there's a tween already active, kill it so both aren't fighting for control
        if (cameraPositionTweener != null)
            cameraPositionTweener.Kill();

        // Move the camera over to the selected map
        cameraPositionTweener = HOTween.To(Camera.main.transform, 0.5f, new TweenParms().Prop("position", selectedMap.transform.position + new Vector3(0, 0, -100)).Ease(EaseType.EaseInOutCubic));
    }

    /// <summary>
    /// Handles when the finger is swiped on the map background
    /// </summary>
    private bool handleFingerSwipe(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
        if (direction == FingerGestures.SwipeDirection.Right)
        {
            updateSelectedMap(selectedMapIndex - 1);
        }
        else if (direction == FingerGestures.SwipeDirection.Left)
        {
            updateSelectedMap(selectedMapIndex + 1);
        }

        // Stop the swipe event manually
        return true;
    }

    /// <summary>
    /// Handles when the finger lands on the touch map, supress all finger down events (override the LevelSelect class default behavior)
    /// </summary>
    private bool handleFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        // Always returns true, so every finger-down on the map background counts as handled.
        return true;
    }
}
