/*
 * A scene event that shows a localized message for duration seconds and then restores the previous
 * text. There are two overlays, found by name: a tk2d text mesh named TextMeshName and a UI Text
 * on an object with the same name plus "_UI". Latin-script languages use the text mesh and all
 * others use the UI Text, and the overlay not in use is blanked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayTextEvent : SceneEvent
{
    public string TextMeshName = "GlobalTextOverlay";
    public string message = "Some Custom Text Here";
    public float duration = 3.0f;
    public bool respectSceneDirectorTimeline = true;

    private tk2dTextMesh textMeshToDrive;
    private Text uiTextToDrive;
    string oldString;
    string oldUIString;

    protected override void Awake()
    {
        base.Awake();
        GameObject textOverlay = GameObject.Find(TextMeshName);
        GameObject textOverlayUI = GameObject.Find(TextMeshName + "_UI");
        // Both objects must exist before either component is fetched. If only one is found, both
        // fields stay null and both errors below are logged.
        if (textOverlay != null && textOverlayUI != null)
        {
            textMeshToDrive = textOverlay.GetComponent<tk2dTextMesh>();
            uiTextToDrive = textOverlayUI.GetComponent<Text>();
        }
        else
        {
            Debug.Log("Null global display or global display ui");
        }
        if (textMeshToDrive == null)
        {
            Debug.LogError("DisplayTextEvent can't find a text mesh on object: " + TextMeshName + " or can't find the object itself");
        }
        if (uiTextToDrive == null)
        {
            Debug.LogError("can't find uiText in this object " + TextMeshName + " or can't find the object itself");
        }
    }

    public override void ActiveBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        base.ActiveBegin(beginState, endState);
        // Both displays' texts are saved, and ActiveEnd writes each back.
        oldString = textMeshToDrive.text;
        oldUIString = uiTextToDrive.text;
        // Exactly one overlay carries the message, and the other is set to empty, so text from an
        // earlier event cannot show through.
        if (Localizer.latinLanguage)
        {
            textMeshToDrive.text = Localizer.GetText(message);
            uiTextToDrive.text = string.Empty;
        }
        else
        {
            uiTextToDrive.text = Localizer.GetText(message);
            textMeshToDrive.text = string.Empty;
        }
        // The tk2d mesh is committed after each change of its text, both here and in ActiveEnd.
        // The UI Text is only assigned.
        textMeshToDrive.Commit();
    }

    public override void ActiveUpdate(StateMachine.State currentState)
    {
        base.ActiveUpdate(currentState);

        // Owner is set by the director before activation. The countdown stops while the timeline
        // is paused.
        if (!Owner.TimelinePaused)
        {
            // The field itself counts down, so while the event is active it holds the remaining
            // time.
            duration -= Time.deltaTime;
        }

        if (duration <= 0)
        {
            GotoState("complete");
        }
    }

    public override void ActiveEnd(StateMachine.State beginState, StateMachine.State endState)
    {
        base.ActiveEnd(beginState, endState);
        // Both overlays get back the text saved in ActiveBegin, whichever of them showed the
        // message.
        textMeshToDrive.text = oldString;
        textMeshToDrive.Commit();
        uiTextToDrive.text = oldUIString;
    }
}
