/*
 * Two states share one timer. Intro counts introTimer down from introDuration each frame and moves
 * to show when it reaches zero; show does nothing until a subclass overrides its hooks. The child
 * helpers look up a child by its path under a given parent and log a warning when it is missing.
 * They set a tk2dTextMesh's text or colour, a tk2dSprite's frame or a tk2dAnimatedSprite's clip,
 * each only when that component is present.
 */
using UnityEngine;
using State = StateMachine.State;

/// <summary>
/// Chalkboard screens: they come in during "intro" and then stay in "show". Helpers fill the
/// boards' child texts and sprites by path.
/// </summary>
public class Controller_Chalkboards : StateMachineObject
{
    public float introDuration = 0.5f;

    private bool victory;
    private float introTimer;

    public bool Victory
    {
        get { return victory; }
        set { victory = value; }
    }

    protected override void InitStates()
    {
        base.InitStates();
        AddState(new State("intro", null, IntroUpdate, IntroBegin, IntroEnd));
        AddState(new State("show", null, ShowUpdate, ShowBegin, ShowEnd));
    }

    protected virtual void IntroBegin(State beginState, State endState)
    {
        introTimer = introDuration;
    }

    protected virtual void IntroEnd(State beginState, State endState)
    {
    }

    protected virtual void IntroUpdate(State currentState)
    {
        introTimer -= Time.deltaTime;
        // With introDuration 0.5 at 60 frames a second, about 30 updates pass before show; a
        // duration of zero or less switches on the first update.
        if (introTimer <= 0f)
        {
            GotoState("show");
        }
    }

    protected virtual void ShowBegin(State beginState, State endState)
    {
    }

    protected virtual void ShowEnd(State beginState, State endState)
    {
    }

    protected virtual void ShowUpdate(State currentState)
    {
    }

    private Transform findChild(Transform parent, string path)
    {
        Transform child = parent != null ? parent.Find(path) : null;
        if (child == null)
        {
            Debug.LogWarning(name + ": no child " + path);
        }
        return child;
    }

    protected void setChildText(Transform parent, string path, string text)
    {
        Transform child = findChild(parent, path);
        tk2dTextMesh mesh = child != null ? child.GetComponent<tk2dTextMesh>() : null;
        if (mesh != null)
        {
            mesh.text = text;
            // Commit rebuilds the mesh so that the new text shows.
            mesh.Commit();
        }
    }

    protected void setChildTextColor(Transform parent, string path, string text, Color color)
    {
        setChildText(parent, path, text);
        // Found again without findChild, so a missing child is warned about only once.
        Transform child = parent != null ? parent.Find(path) : null;
        tk2dTextMesh mesh = child != null ? child.GetComponent<tk2dTextMesh>() : null;
        if (mesh != null)
        {
            mesh.color = color;
        }
    }

    protected void setChildSprite(Transform parent, string path, string spriteName)
    {
        Transform child = findChild(parent, path);
        tk2dSprite sprite = child != null ? child.GetComponent<tk2dSprite>() : null;
        if (sprite != null)
        {
            // The sprite is looked up by name in its own collection.
            sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
        }
    }

    protected void setChildAnimatedSprite(Transform parent, string path, string clip)
    {
        Transform child = findChild(parent, path);
        tk2dAnimatedSprite sprite = child != null ? child.GetComponent<tk2dAnimatedSprite>() : null;
        if (sprite != null)
        {
            sprite.Play(clip);
        }
    }
}
