// The player: plays the host's part for the game's scripts. It loads the build's first scene,
// runs frames (1/30 s each) and runs typed commands, printing what changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the engine host's part for the game's scripts: the constructor checks the build and the
/// optional start scene, hooks the host to this build's scene list, scene builders, prefabs and
/// log, then loads a scene and runs one frame. Each command line becomes one or more frames, and
/// the input runs inside them. After every frame, Report compares each state machine's current
/// state with the last one printed and prints only the changes. Print and the host's log lines
/// share one buffer, and Take empties it, so each result holds only what happened since the
/// previous one.
/// </summary>
public class Player
{
    private readonly StringBuilder output = new StringBuilder();
    /// <summary>
    /// Last state seen per state machine, keyed by reference so each machine keeps its own entry;
    /// it is what lets Report print changes only.
    /// </summary>
    private readonly Dictionary<StateMachineObject, string> states = new Dictionary<StateMachineObject, string>(ReferenceEqualityComparer.Instance);
    /// <summary>
    /// Starts empty, so the first Report after loading always prints the scene line.
    /// </summary>
    private string lastScene = "";

    // What the start printed (the first scene's load and first frame).
    public string Startup { get; private set; }

    public Player(string build, string scene = null)
    {
        List<string> scenes = Builds.Scenes(build);
        if (scenes == null)
        {
            throw new ArgumentException("unknown build '" + build + "' (use " + string.Join(", ", Builds.Names) + ")");
        }
        // The scene must be both in this build's list and in Builds.Starts: "Title" fails for
        // build ww, whose list has no Title, while "Credits" passes.
        if (scene != null && (!scenes.Contains(scene) || Array.IndexOf(Builds.Starts, scene) < 0))
        {
            // The hint lists only the starts that this build's list holds; for ww that is just
            // Credits.
            throw new ArgumentException("--scene " + scene + ": not a start of this build; --scene starts at "
                + string.Join(", ", Builds.Starts.Where(scenes.Contains)) + "; the rest is reached through the front end");
        }
        EngineHost.Reset();
        // These hooks are set before LoadScene, so the first load already uses this build's
        // scenes, builders, prefabs and log sink.
        EngineHost.BuildScenes = scenes;
        EngineHost.SceneBuilder = SceneBuilders.Build;
        EngineHost.PrefabLoader = Prefabs.Load;
        // Log lines go into the same buffer as Print, so they appear in order among the player's
        // own lines.
        EngineHost.LogSink = line => output.AppendLine(line);
        // Without --scene the first entry is loaded, which is the front end's first scene for
        // every known build.
        EngineHost.LoadScene(scene ?? scenes[0]);
        Frame();
        // Taking the buffer here keeps the startup lines out of the first command's result.
        Startup = Take();
    }

    // Runs one command line; returns what it printed (Debug.Log lines included).
    public string Command(string line)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops the gaps, so "
        // wait   2 " gives two words.
        string[] words = (line ?? "").Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        try
        {
            // Only the verb is lowercased; paths and typed text keep their case because they come
            // from the trimmed line.
            Run(words[0].ToLowerInvariant(), words, line.Trim());
        }
        catch (Exception e)
        {
            // A failing command becomes one error line, so the console loop can go on to the next
            // command.
            Print("error: " + e.GetType().Name + ": " + e.Message);
        }
        return Take();
    }

    private void Run(string verb, string[] words, string line)
    {
        switch (verb)
        {
            case "wait":
                float seconds;
                if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
                {
                    Print("usage: wait SECONDS");
                    return;
                }
                // Rounded to whole 1/30 s frames, at least one: "wait 0.5" runs 15 frames, and
                // "wait 0" or "wait 0.01" runs 1.
                int frames = Math.Max(1, (int)Math.Round(seconds * 30f));
                for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
                {
                    Frame();
                }
                return;
            case "click":
                // The rest of the line is the path, so a path may contain spaces.
                Frame(() => Click(Rest(line, 1)));
                return;
            case "type":
                TypeText(words, line);
                return;
            case "tap":
                Tap(words, line);
                return;
            case "hold":
                Hold(words);
                return;
            case "down":
            case "move":
            case "up":
                Vector2 p;
                if (!Point(words, out p))
                {
                    Print("usage: " + verb + " X Y");
                    return;
                }
                // The flags passed are true, true, false for down; false, true, false for move;
                // and false, false, true for up.
                Frame(() => EngineHost.SetMouse(p.x, p.y, verb == "down", verb != "up", verb == "up"));
                return;
            case "pinch":
                Pinch(words);
                return;
            case "key":
                KeyCode key;
                // The name is matched to a KeyCode ignoring case, so "key space" works.
                if (words.Length < 2 || !Enum.TryParse(words[1], true, out key))
                {
                    Print("key: unknown key '" + (words.Length > 1 ? words[1] : "") + "'");
                    return;
                }
                Frame(() => EngineHost.PressKey(key));
                return;
            case "show":
                if (words.Length > 1)
                {
                    ShowObject(Rest(line, 1));
                    return;
                }
                Show();
                return;
            case "quit":
                EngineHost.Quit();
                return;
            default:
                Print("unknown command: " + verb + " (wait, click, hold, type, tap, down, move, up, pinch, key, show, quit)");
                return;
        }
    }

    // One frame; the input step runs inside it, after the Start of the objects a load made.
    private void Frame(Action input = null)
    {
        EngineHost.Frame(input);
        Report();
    }

    // Prints a scene change and the state machines' new states.
    private void Report()
    {
        string scene = Application.loadedLevelName;
        if (scene != lastScene)
        {
            lastScene = scene;
            Print("scene: " + scene);
        }
        // A machine appearing for the first time is recorded; its state is printed unless it is
        // empty.
        foreach (StateMachineObject smo in Object.FindObjectsOfType<StateMachineObject>())
        {
            string state = StateOf(smo);
            string before;
            if (!states.TryGetValue(smo, out before) || before != state)
            {
                states[smo] = state;
                // An empty state is stored but not printed, so a machine that loses its state
                // changes silently.
                if (state != "")
                {
                    Print(smo.name + ": " + state);
                }
            }
        }
        // The keys are copied because removing from the dictionary while enumerating it would
        // throw; destroyed objects compare equal to null in Unity and are dropped here.
        foreach (StateMachineObject smo in new List<StateMachineObject>(states.Keys))
        {
            if (smo == null)
            {
                states.Remove(smo);
            }
        }
    }

    private static string StateOf(StateMachineObject smo)
    {
        try
        {
            // A null state or any exception counts as "", which Report never prints.
            return smo.GetCurrentStateName() ?? "";
        }
        catch (Exception)
        {
            return "";
        }
    }

    private void Click(string path)
    {
        // GameObject.Find sees only active objects, hence the "not active" in the message.
        GameObject go = GameObject.Find(path);
        if (go == null)
        {
            Print("click: " + path + " not found or not active");
            return;
        }
        Button button = go.GetComponent<Button>();
        if (button == null)
        {
            Print("click: " + path + " has no Button");
            return;
        }
        if (!button.enabled || !button.IsInteractable())
        {
            Print("click: " + path + " is not interactable");
            return;
        }
        // The pointer event carries no event system; only pointerPress is set, to the clicked
        // object.
        UnityEngine.EventSystems.PointerEventData data = new UnityEngine.EventSystems.PointerEventData(null);
        data.pointerPress = go;
        // Down, up, then click, in the order of a real press; each is guarded, so one throwing
        // handler is logged and the rest still run.
        Guard(() => button.OnPointerDown(data));
        Guard(() => button.OnPointerUp(data));
        Guard(() => button.OnPointerClick(data));
    }

    // Presses the UI Button at PATH, keeps it down for SECONDS of frames, then lets go over it.
    private void Hold(string[] words)
    {
        float seconds;
        // Exactly three words, so unlike click this path cannot contain spaces.
        if (words.Length != 3 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
        {
            Print("usage: hold PATH SECONDS");
            return;
        }
        // The press frame's lambda sets button and fills data; the release frame then uses the
        // same ones.
        Button button = null;
        UnityEngine.EventSystems.PointerEventData data = new UnityEngine.EventSystems.PointerEventData(null);
        Frame(() =>
        {
            GameObject go = GameObject.Find(words[1]);
            button = go != null ? go.GetComponent<Button>() : null;
            if (button == null || !button.enabled || !button.IsInteractable())
            {
                Print("hold: " + words[1] + " is not an active, interactable Button");
                button = null;
                return;
            }
            data.pointerPress = go;
            Guard(() => button.OnPointerDown(data));
        });
        // The press failed inside the frame, so no hold or release frames run.
        if (button == null)
        {
            return;
        }
        // The press frame counts as the first frame: "hold X 1" gives the press, 29 plain frames,
        // then the release, 30 frames after the press.
        for (int i = 1; i < Math.Max(1, (int)Math.Round(seconds * 30f)); i++)
        {
            Frame();
        }
        Frame(() =>
        {
            Guard(() => button.OnPointerUp(data));
            Guard(() => button.OnPointerClick(data));
        });
    }

    private void TypeText(string[] words, string line)
    {
        if (words.Length < 2)
        {
            Print("usage: type PATH TEXT");
            return;
        }
        Frame(() =>
        {
            GameObject go = GameObject.Find(words[1]);
            InputField field = go != null ? go.GetComponent<InputField>() : null;
            if (field == null)
            {
                Print("type: no active InputField at " + words[1]);
                return;
            }
            // The text is everything after the path, inner spacing kept; with no text it is "".
            string text = Rest(line, 2);
            Guard(() => field.text = text);
            // onEndEdit is fired with the same text after it is set, as when editing ends.
            Guard(() => field.onEndEdit.Invoke(text));
        });
    }

    private void Tap(string[] words, string line)
    {
        Vector2 p;
        // Exactly two numbers mean a screen point; anything else is read as an object path.
        bool atPoint = Point(words, out p);
        bool found = true;
        Frame(() =>
        {
            if (!atPoint)
            {
                string name = Rest(line, 1);
                GameObject go = name != "" ? GameObject.Find(name) : null;
                // Through the camera that shows it: one on it or its parents (a GUI camera), else the main one.
                Camera cam = go != null ? go.GetComponentInParent<Camera>() : null;
                cam = cam != null ? cam : Camera.main;
                if (go == null || cam == null)
                {
                    Print(go == null ? "tap: " + name + " not found or not active" : "tap: no main camera");
                    // Clearing found skips the release frame, so a failed tap runs one frame and
                    // presses nothing.
                    found = false;
                    return;
                }
                // The screen point's depth is dropped into the Vector2; the release frame reuses
                // this p through the shared capture.
                p = cam.WorldToScreenPoint(go.transform.position);
            }
            EngineHost.SetMouse(p.x, p.y, true, true, false);
        });
        if (found)
        {
            Frame(() => EngineHost.SetMouse(p.x, p.y, false, false, true));
        }
    }

    // Two fingers side by side about X Y: down FROM pixels apart, moved to TO pixels apart over ten
    // frames, then lifted; the first finger lands a frame before the second.
    private void Pinch(string[] words)
    {
        float[] v = new float[4];
        for (int i = 0; i < 4; i++)
        {
            // The length check fails on the first pass, so a wrong word count gives the usage line
            // before any parsing.
            if (words.Length != 5 || !float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]))
            {
                Print("usage: pinch X Y FROM TO");
                return;
            }
        }
        float x = v[0], y = v[1], from = v[2], to = v[3];
        Frame(() => EngineHost.SetMouse(x - from / 2f, y, true, true, false));
        Frame(() => EngineHost.SetSecondFinger(x + from / 2f, y, true, true, false));
        for (int i = 1; i <= 10; i++)
        {
            // The gap changes linearly: from 100 to 300 it is 120 in the first frame and 300 in
            // the tenth; each finger sits half the gap from x.
            float gap = from + (to - from) * i / 10f;
            Frame(() =>
            {
                EngineHost.SetMouse(x - gap / 2f, y, false, true, false);
                EngineHost.SetSecondFinger(x + gap / 2f, y, false, true, false);
            });
        }
        // Both fingers lift at the final TO spacing. The whole pinch takes 13 frames: two
        // landings, ten moves and one release.
        Frame(() =>
        {
            EngineHost.SetMouse(x - to / 2f, y, false, false, true);
            EngineHost.SetSecondFinger(x + to / 2f, y, false, false, true);
        });
    }

    private static bool Point(string[] words, out Vector2 p)
    {
        float x = 0f, y = 0f;
        bool ok = words.Length == 3
            && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
        // p must be assigned even when parsing fails; callers use it only when ok is true.
        p = new Vector2(x, y);
        return ok;
    }

    // The line after its first n words, spacing kept.
    private static string Rest(string line, int n)
    {
        string rest = line;
        for (int i = 0; i < n; i++)
        {
            rest = rest.TrimStart();
            int space = rest.IndexOfAny(new[] { ' ', '\t' });
            // The cut keeps the gap before the next word, so Rest("click  Canvas/Panel A ", 1)
            // ends as "Canvas/Panel A" once trimmed.
            rest = space < 0 ? "" : rest.Substring(space);
        }
        return rest.Trim();
    }

    private static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            // A script's exception is logged through Debug.LogException instead of ending the
            // command, so the frame's other input still runs.
            Debug.LogException(e);
        }
    }

    // The scene's name, the active UI panels with their texts and buttons, and the states.
    private void Show()
    {
        Print("scene: " + Application.loadedLevelName);
        foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
        {
            // Only root canvases are walked; a canvas inside another is covered by its root's
            // panel walk.
            if (canvas.transform.parent == null || canvas.transform.parent.GetComponentInParent<Canvas>() == null)
            {
                // What stands on the canvas itself, outside its panels.
                List<string> parts = new List<string>();
                // top is true so the canvas is not skipped as a panel, and its own texts and
                // selectables are listed before its panels.
                Describe(canvas.transform, parts, true);
                if (parts.Count > 0)
                {
                    Print(PathOf(canvas.transform) + ": " + string.Join(" ", parts));
                }
                // top keeps the canvas from being printed again as a panel.
                ShowPanels(canvas.transform, true);
            }
        }
        // The texts of text meshes (WW's timer and titles, BB's boards and windows).
        foreach (TextMesh mesh in Object.FindObjectsOfType<TextMesh>())
        {
            if (!string.IsNullOrEmpty(mesh.text))
            {
                Print(PathOf(mesh.transform) + ": \"" + mesh.text + "\"");
            }
        }
        foreach (tk2dTextMesh mesh in Object.FindObjectsOfType<tk2dTextMesh>())
        {
            if (!string.IsNullOrEmpty(mesh.text))
            {
                Print(PathOf(mesh.transform) + ": \"" + mesh.text + "\"");
            }
        }
        foreach (StateMachineObject smo in Object.FindObjectsOfType<StateMachineObject>())
        {
            string state = StateOf(smo);
            Print(smo.name + ": " + (state == "" ? "(no state)" : state));
        }
    }

    // The object at PATH and its active children, one a line: position, z rotation and what it shows.
    private void ShowObject(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null)
        {
            Print("show: " + path + " not found or not active");
            return;
        }
        ShowTree(go.transform, "");
    }

    private void ShowTree(Transform t, string indent)
    {
        Vector3 p = t.position;
        string shows = Shows(t);
        Print(string.Format(CultureInfo.InvariantCulture, "{0}{1} ({2:0.##}, {3:0.##}, {4:0.##}) z {5:0.#}{6}",
            indent, t.name, p.x, p.y, p.z, t.eulerAngles.z, shows == "" ? "" : " " + shows));
        foreach (Transform child in t)
        {
            // activeSelf checks only the child's own flag; the object itself was found by Find and
            // so is active.
            if (child.gameObject.activeSelf)
            {
                ShowTree(child, indent + "  ");
            }
        }
    }

    // The text or the sprite an object shows, "hidden" when its renderer is off, or a camera's size.
    private static string Shows(Transform t)
    {
        Camera camera = t.GetComponent<Camera>();
        Renderer renderer = t.GetComponent<Renderer>();
        Text text = t.GetComponent<Text>();
        TextMesh textMesh = t.GetComponent<TextMesh>();
        tk2dTextMesh tk2dText = t.GetComponent<tk2dTextMesh>();
        tk2dAnimatedSprite animated = t.GetComponent<tk2dAnimatedSprite>();
        tk2dBaseSprite tk2dSprite = t.GetComponent<tk2dBaseSprite>();
        SpriteRenderer spriteRenderer = t.GetComponent<SpriteRenderer>();
        Image image = t.GetComponent<Image>();
        string name;
        if (camera != null)
        {
            // The checks run in order and the first match wins: a disabled renderer shows "hidden"
            // even on an object with text.
            return string.Format(CultureInfo.InvariantCulture, "size {0:0.##}", camera.orthographicSize);
        }
        if (renderer != null && !renderer.enabled)
        {
            return "hidden";
        }
        if (text != null || textMesh != null || tk2dText != null)
        {
            return "\"" + (text != null ? text.text : textMesh != null ? textMesh.text : tk2dText.text) + "\"";
        }
        if (animated != null && animated.CurrentClip != null)
        {
            return "clip " + animated.CurrentClip.name;
        }
        // Sprite names come from tk2dBaseSprite's id lookup; an id that is not there falls through
        // to the Unity sprite.
        if (tk2dSprite != null && tk2dBaseSprite.SpriteNames.TryGetValue(tk2dSprite.spriteId, out name))
        {
            return "sprite " + name;
        }
        Sprite sprite = spriteRenderer != null ? spriteRenderer.sprite : image != null ? image.sprite : null;
        return sprite != null ? "sprite " + sprite.name : "";
    }

    private static bool IsPanel(Transform t)
    {
        // An Image with no Selectable counts as a panel, so a button's own image does not start a
        // panel.
        return t.name.StartsWith("Panel") || (t.GetComponent<Image>() != null && t.GetComponent<Selectable>() == null);
    }

    private void ShowPanels(Transform t, bool top)
    {
        // An inactive object hides its whole subtree.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        if (!top && IsPanel(t))
        {
            List<string> parts = new List<string>();
            Describe(t, parts, true);
            // A panel gets its line even when it holds nothing, so empty panels still show.
            Print(PathOf(t) + (parts.Count > 0 ? ": " + string.Join(" ", parts) : ""));
        }
        foreach (Transform child in t)
        {
            ShowPanels(child, false);
        }
    }

    // The texts and selectables inside a panel, not those of panels nested in it.
    private static void Describe(Transform t, List<string> parts, bool top)
    {
        if (!t.gameObject.activeInHierarchy || (!top && IsPanel(t)))
        {
            return;
        }
        Selectable s = t.GetComponent<Selectable>();
        if (s != null)
        {
            parts.Add(DescribeSelectable(s));
            // A selectable's children are not walked; its label is read by DescribeSelectable
            // instead.
            return;
        }
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
        {
            parts.Add("\"" + text.text + "\"");
        }
        foreach (Transform child in t)
        {
            // Children that are panels return at the top of the call, so their contents appear
            // only on their own lines.
            Describe(child, parts, false);
        }
    }

    private static string DescribeSelectable(Selectable s)
    {
        string d = s.name;
        InputField field = s as InputField;
        Toggle toggle = s as Toggle;
        if (field != null)
        {
            d += " = \"" + field.text + "\"";
        }
        else if (toggle != null)
        {
            d += toggle.isOn ? " on" : " off";
        }
        else
        {
            // For any other selectable, the label is the first Text found on it or below it.
            Text label = s.GetComponentInChildren<Text>();
            if (label != null && !string.IsNullOrEmpty(label.text))
            {
                d += ": " + label.text;
            }
        }
        Image image = s.image;
        // A white tint is the default and is left out: a grey button named Play with label Start
        // that is not interactable reads "[Play: Start rgba(0.5,0.5,0.5,1) (off)]".
        if (image != null && image.color != Color.white)
        {
            d += " " + ColorName(image.color);
        }
        if (!s.IsInteractable())
        {
            d += " (off)";
        }
        return "[" + d + "]";
    }

    private static string ColorName(Color c)
    {
        if (c == Color.yellow)
        {
            return "yellow";
        }
        return string.Format(CultureInfo.InvariantCulture, "rgba({0:0.##},{1:0.##},{2:0.##},{3:0.##})", c.r, c.g, c.b, c.a);
    }

    private static string PathOf(Transform t)
    {
        // Names are joined by "/" up to the root, the same form GameObject.Find takes, so printed
        // paths can be given to click, tap or show.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    private void Print(string line)
    {
        output.AppendLine(line);
    }

    private string Take()
    {
        // Trailing line breaks are cut so the caller's WriteLine adds no blank line; clearing the
        // buffer starts the next command's output empty.
        string text = output.ToString().TrimEnd('\r', '\n');
        output.Clear();
        return text;
    }
}
