// Stand-in for the tk2d 2D toolkit: sprites (tk2dSprite, tk2dAnimatedSprite with clips that play
// over game time and report their end), text meshes (tk2dTextMesh) and buttons (tk2dButton).
// Nothing is drawn. A sprite's art is a blank placeholder of `boundsSize`; an animated sprite with
// an empty clip list plays every clip name as a one-shot placeholder of `placeholderClipLength`.
using System.Collections.Generic;
using UnityEngine;

namespace tk2dRuntime.TileMap
{
    internal static class Namespace
    {
    }
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Vector3 scale = Vector3.one;
    public Vector3 boundsSize = Vector3.one;
    public int spriteId;

    public bool FlipX
    {
        get { return scale.x < 0f; }
        set
        {
            if (value != FlipX)
            {
                scale = new Vector3(-scale.x, scale.y, scale.z);
            }
        }
    }

    // The placeholder's bounds in local space, by the sprite's scale.
    public Bounds GetBounds()
    {
        return new Bounds(Vector3.zero, new Vector3(Mathf.Abs(boundsSize.x * scale.x), Mathf.Abs(boundsSize.y * scale.y), Mathf.Abs(boundsSize.z * scale.z)));
    }

    // The names of the ids handed out, for the player to show.
    public static readonly Dictionary<int, string> SpriteNames = new Dictionary<int, string>();

    public int GetSpriteIdByName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return -1;
        }
        int id = Mathf.Abs(name.GetHashCode());
        SpriteNames[id] = name;
        return id;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

[System.Serializable]
public class tk2dSpriteAnimationClip
{
    public string name;
    public float length = 0.5f;
    public bool loop;

    public tk2dSpriteAnimationClip()
    {
    }

    public tk2dSpriteAnimationClip(string name, float length, bool loop)
    {
        this.name = name;
        this.length = length;
        this.loop = loop;
    }
}

public class tk2dAnimatedSprite : tk2dSprite
{
    public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

    public AnimationCompleteDelegate animationCompleteDelegate;
    public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
    public float placeholderClipLength = 0.5f;

    private tk2dSpriteAnimationClip current;
    private int currentId = -1;
    private float clipTime;
    private bool playing;
    private bool paused;

    public tk2dSpriteAnimationClip CurrentClip { get { return current; } }
    public bool Playing { get { return playing; } }
    public float ClipTimeSeconds { get { return clipTime; } }

    public int GetClipIdByName(string name)
    {
        if (clips.Count == 0)
        {
            return string.IsNullOrEmpty(name) ? -1 : 0;
        }
        return clips.FindIndex(c => c.name == name);
    }

    public int getClipId()
    {
        return currentId;
    }

    public bool IsPlaying(string name)
    {
        return playing && current != null && current.name == name;
    }

    public void Play(string name)
    {
        Play(name, 0f);
    }

    public void Play(string name, float clipStartTime)
    {
        int id = GetClipIdByName(name);
        if (id < 0)
        {
            Debug.LogWarning("tk2dAnimatedSprite " + this.name + ": no clip " + name);
            return;
        }
        current = clips.Count == 0 ? new tk2dSpriteAnimationClip(name, placeholderClipLength, false) : clips[id];
        currentId = id;
        clipTime = clipStartTime;
        playing = true;
        paused = false;
    }

    public void Stop()
    {
        playing = false;
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    void Update()
    {
        if (!playing || paused || current == null)
        {
            return;
        }
        clipTime += Time.deltaTime;
        if (clipTime < current.length)
        {
            return;
        }
        if (current.loop)
        {
            clipTime = current.length > 0f ? clipTime % current.length : 0f;
            return;
        }
        clipTime = current.length;
        playing = false;
        if (animationCompleteDelegate != null)
        {
            animationCompleteDelegate(this, currentId);
        }
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;

    // Rebuilds the mesh from `text`; nothing is drawn.
    public void Commit()
    {
    }
}

// A button pressed by a click on its collider, seen through the camera that shows it: a camera
// on the button or its parents (a GUI camera), else the main camera.
public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);

    public event ButtonHandlerDelegate ButtonPressedEvent;

    private bool pressed;

    private Camera ViewCamera()
    {
        Camera cam = GetComponentInParent<Camera>();
        return cam != null ? cam : Camera.main;
    }

    void OnMouseUpAsButton()
    {
        if (ViewCamera() == Camera.main)
        {
            Press();
        }
    }

    // Buttons under another camera than the main one test the click on their collider themselves.
    void Update()
    {
        Camera cam = ViewCamera();
        Collider c = GetComponent<Collider>();
        if (cam == null || cam == Camera.main || c == null || !(Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0)))
        {
            return;
        }
        RaycastHit hit;
        bool over = c.enabled && c.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity);
        if (Input.GetMouseButtonDown(0))
        {
            pressed = over;
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (pressed && over)
            {
                Press();
            }
            pressed = false;
        }
    }

    private void Press()
    {
        if (ButtonPressedEvent != null)
        {
            ButtonPressedEvent(this);
        }
    }
}
