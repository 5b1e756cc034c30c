// Helpers the scene builders share: plain objects, UI pieces (Canvas, panels, texts, buttons,
// input fields) and the objects that every front-end scene holds (StaticGlobals, ReceiveMessages,
// EventSystem, Main Camera). They hold scene data only, no game logic.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Kit
{
    public static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static GameObject UI(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    public static Transform Canvas(string name = "Canvas")
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.AddComponent<Canvas>();
        return go.transform;
    }

    // A panel: an Image (blank art) and, when text is given, a child "Text".
    public static Transform Panel(string name, Transform parent, string text = null, bool image = true)
    {
        GameObject go = UI(name, parent);
        if (image)
        {
            go.AddComponent<Image>();
        }
        if (text != null)
        {
            Text("Text", go.transform, text);
        }
        return go.transform;
    }

    public static Text Text(string name, Transform parent, string text)
    {
        Text t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A Button with an Image, wired to a handler; a label becomes a child "Text".
    public static Button Button(string name, Transform parent, UnityAction onClick, string label = null)
    {
        GameObject go = UI(name, parent);
        Image image = go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        b.targetGraphic = image;
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        if (label != null)
        {
            Text("Text", go.transform, label);
        }
        return b;
    }

    public static InputField Input(string name, Transform parent, string placeholder = "")
    {
        GameObject go = UI(name, parent);
        go.AddComponent<Image>();
        InputField field = go.AddComponent<InputField>();
        field.placeholder = Text("Placeholder", go.transform, placeholder);
        field.textComponent = Text("Text", go.transform, "");
        return field;
    }

    // The persistent globals; built by the first scene only (later scenes keep the first one).
    public static void StaticGlobals()
    {
        if (GameObject.Find("StaticGlobals") != null)
        {
            return;
        }
        GameObject go = new GameObject("StaticGlobals");
        go.AddComponent<GameInfo>();
        go.AddComponent<Logger>();
        go.AddComponent<UserAuthenticator>();
        go.AddComponent<GameDataManager>().filename = "gamedata.sav";
        go.AddComponent<SoundSingletonInitializer>();
        go.AddComponent<GameStartNotifier>();
        go.AddComponent<DebugLogGenerator>().NumToGenerate = 10;
        go.AddComponent<GameDataTracker>();
        WW.Levels(go);
        go.AddComponent<SpatialQueryManager>();
        go.AddComponent<DebugManager>();
        go.AddComponent<VibrationManager>();
    }

    // The common scene objects of the front end: globals, deep-link receiver, event system, camera.
    public static void FrontEndBasics()
    {
        StaticGlobals();
        Obj("ReceiveMessages").AddComponent<ReceiveMessages>();
        Obj("EventSystem").AddComponent<EventSystem>();
        MainCamera();
    }

    public static Camera MainCamera(string name = "Main Camera")
    {
        GameObject go = Obj(name);
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0f, 0f, -10f);
        return go.AddComponent<Camera>();
    }
}
