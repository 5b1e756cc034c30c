// Stand-in for Unity's player loop: the object registry, the messages found by name (Awake,
// OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy ...), coroutines,
// Invoke, Destroy at the end of the frame, Instantiate and scene loading. EngineHost is the
// stand-in-only surface that the player and the tests drive.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives a simulated player loop from static registries. Objects created outside an asset
    /// build join the registry, and their components wake and enable at once, or are queued in
    /// pendingAwake while deferring is above zero and woken by FlushAwake when a scene load or
    /// Instantiate ends. Each Frame call runs Start for new behaviours, then the input step, as
    /// many FixedUpdate and physics steps as the accumulated time allows, Update, Invoke timers,
    /// frame and timer coroutines, LateUpdate, the OnGUI passes, queued destroys and, last, queued
    /// scene loads. Messages are found by reflection and cached per type, name and argument count.
    /// </summary>
    public static class EngineHost
    {
        // The build's scene list (SceneManager.sceneCountInBuildSettings = its count).
        public static List<string> BuildScenes = new List<string>();

        // Builds the named scene's objects; false when unknown (the engine then logs an error).
        public static System.Func<string, bool> SceneBuilder;

        // Resources.Load for non-text assets (prefabs the player builds); null when unknown.
        public static System.Func<string, Object> PrefabLoader;

        // Receives Debug.Log lines; Console.WriteLine when null.
        public static System.Action<string> LogSink;

        // Set by Application.Quit (and by Quit()).
        public static bool QuitRequested;

        // Immediate non-additive load (the first scene).
        public static void LoadScene(string name)
        {
            Runtime.LoadNow(name, false, null);
        }

        // Runs one frame: 1/30 s of game time scaled by Time.timeScale. The input step, if any,
        // runs inside it as the engine handles input: after the Start of every new object.
        public static void Frame(System.Action input = null)
        {
            Runtime.Frame(input);
        }

        // Destroys every object (without messages) and clears the engine's statics.
        public static void Reset()
        {
            Runtime.ResetAll();
        }

        // Builds an asset (a prefab): objects made inside get no messages and are not in the scene.
        public static T BuildAsset<T>(System.Func<T> build) where T : Object
        {
            Runtime.buildingAsset++;
            try
            {
                return build();
            }
            finally
            {
                Runtime.buildingAsset--;
            }
        }

        // Sends OnApplicationQuit to every script (as Application.Quit does).
        public static void Quit()
        {
            Application.Quit();
        }

        // Input for the frame whose input step sets it.
        public static void SetMouse(float x, float y, bool down, bool held, bool up)
        {
            Input.mouse = new Vector3(x, y, 0f);
            Input.mouseDown = down;
            Input.mouseHeld = held;
            Input.mouseUp = up;
        }

        public static void SetSecondFinger(float x, float y, bool down, bool held, bool up)
        {
            Input.finger2 = new Vector3(x, y, 0f);
            Input.finger2Down = down;
            Input.finger2Held = held;
            Input.finger2Up = up;
        }

        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
        }
    }

    internal static class Runtime
    {
        internal const double FrameTime = 1.0 / 30.0;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> pendingAwake = new List<Component>();
        internal static int deferring;
        internal static int buildingAsset;

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        private static readonly List<KeyValuePair<string, AsyncOperation>> loadQueue = new List<KeyValuePair<string, AsyncOperation>>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static readonly Dictionary<string, Object> assetCache = new Dictionary<string, Object>();
        private static double fixedAccumulator;

        private sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public double time;
            public double repeat;
        }

        internal static void Log(string line)
        {
            if (EngineHost.LogSink != null)
            {
                EngineHost.LogSink(line);
            }
            else
            {
                System.Console.WriteLine(line);
            }
        }

        // List.Remove would use Unity's equality, under which destroyed objects are all equal.
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(e => ReferenceEquals(e, item));
            if (i >= 0)
            {
                list.RemoveAt(i);
            }
        }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            if (!go.isAsset)
            {
                objects.Add(go);
            }
        }

        internal static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            RemoveRef(objects, go);
            foreach (Transform c in go.transform.children)
            {
                MarkAsset(c.owner);
            }
        }

        internal static GameObject FindGameObject(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            bool rooted = path.StartsWith("/");
            string[] parts = path.TrimStart('/').Split('/');
            string last = parts[parts.Length - 1];
            foreach (GameObject go in objects)
            {
                if (go.destroyed || go.name != last || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.transform.parentTransform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    ok = (object)t != null && t.owner.name == parts[i];
                    t = ok ? t.parentTransform : null;
                }
                if (ok && (!rooted || (object)t == null))
                {
                    return go;
                }
            }
            return null;
        }

        internal static List<Object> FindObjects(System.Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found;
        }

        // ---- components and activation ----

        internal static Component AddComponent(GameObject go, System.Type type)
        {
            if (type == null)
            {
                Debug.LogError("AddComponent asking for invalid type");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return type.IsInstanceOfType(go.transform) ? go.transform : null;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add component of type " + type.Name);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (System.Type t in new[] { req.m_Type0, req.m_Type1 })
                {
                    if (t != null && (object)go.GetComponent(t) == null)
                    {
                        AddComponent(go, t);
                    }
                }
            }
            Component c;
            try
            {
                c = (Component)System.Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            c.owner = go;
            go.components.Add(c);
            if (go.isAsset)
            {
                return c;
            }
            if (deferring > 0)
            {
                pendingAwake.Add(c);
            }
            else if (go.activeInHierarchy)
            {
                AwakeAndEnable(c);
            }
            return c;
        }

        private static void AwakeAndEnable(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                c.EngineAwake();
                if (c is MonoBehaviour)
                {
                    Call(c, "Awake", null);
                }
            }
            Behaviour b = c as Behaviour;
            if ((object)b != null && b.enabledFlag && !b.enableSent && !b.destroyed && b.owner.activeInHierarchy)
            {
                b.enableSent = true;
                b.EngineEnable(true);
                if (b is MonoBehaviour)
                {
                    Call(b, "OnEnable", null);
                }
            }
        }

        private static void Disable(Component c)
        {
            Behaviour b = c as Behaviour;
            if ((object)b != null && b.enableSent)
            {
                b.enableSent = false;
                b.EngineEnable(false);
                if (b is MonoBehaviour)
                {
                    Call(b, "OnDisable", null);
                }
            }
        }

        internal static void FlushAwake()
        {
            while (deferring == 0 && pendingAwake.Count > 0)
            {
                Component[] list = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (Component c in list)
                {
                    if (!c.destroyed && c.owner.activeInHierarchy)
                    {
                        AwakeAndEnable(c);
                    }
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.isAsset)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (was == now)
            {
                return;
            }
            if (now)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (deferring > 0 && !c.awoken)
                {
                    pendingAwake.Add(c);
                }
                else
                {
                    AwakeAndEnable(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.owner.selfActive && go.activeInHierarchy)
                {
                    Activate(child.owner);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour)
                {
                    StopCoroutines((MonoBehaviour)c, co => true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.owner.selfActive)
                {
                    Deactivate(child.owner);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if ((object)b.owner == null || !b.awoken || !b.owner.activeInHierarchy)
            {
                return;
            }
            if (b.enabledFlag)
            {
                AwakeAndEnable(b);
            }
            else
            {
                Disable(b);
            }
        }

        // ---- messages ----

        // The most derived method of that name (any access) with at most maxArgs parameters.
        internal static MethodInfo FindMethod(System.Type type, string name, int maxArgs)
        {
            string key = type.FullName + ":" + name + ":" + maxArgs;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (System.Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length <= maxArgs && !m.IsGenericMethodDefinition)
                    {
                        if (found == null || m.GetParameters().Length > found.GetParameters().Length)
                        {
                            found = m;
                        }
                    }
                }
            }
            methodCache[key] = found;
            return found;
        }

        internal static bool Call(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, 1);
            if (m == null)
            {
                return false;
            }
            Invoke(c, m, arg);
            return true;
        }

        private static void Invoke(Component c, MethodInfo m, object arg)
        {
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
                IEnumerator e = r as IEnumerator;
                if (e != null && c is MonoBehaviour)
                {
                    StartCoroutine((MonoBehaviour)c, e, null);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (System.ArgumentException e)
            {
                Debug.LogException(e);
            }
        }

        internal static bool SendMessageTo(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    any |= Call(c, name, arg);
                }
            }
            return any;
        }

        // Behaviours that run this frame: enabled, awake, on an active object, in creation order.
        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && mb.enabledFlag && mb.awoken && !mb.destroyed)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        private static bool StillLive(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabledFlag && mb.owner.activeInHierarchy;
        }

        private static void RunStart(MonoBehaviour mb)
        {
            if (!mb.started)
            {
                mb.started = true;
                Call(mb, "Start", null);
            }
        }

        private static void RunPhase(string message)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (StillLive(mb))
                {
                    RunStart(mb);
                    if (StillLive(mb))
                    {
                        Call(mb, message, null);
                    }
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (owner.destroyed || !owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            co.methodName = name;
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(co);
                    return;
                }
                object y = co.routine.Current;
                co.poll = null;
                if (y is IEnumerator && !(y is Coroutine))
                {
                    if (co.owner.destroyed || !co.owner.owner.activeInHierarchy)
                    {
                        return;
                    }
                    y = StartCoroutine(co.owner, (IEnumerator)y, null);
                    if (y == null)
                    {
                        continue;
                    }
                }
                if (y is Coroutine)
                {
                    Coroutine child = (Coroutine)y;
                    if (child.done)
                    {
                        continue;
                    }
                    co.waitKind = 3;
                    child.waiters.Add(co);
                    return;
                }
                if (y is WaitForSeconds)
                {
                    co.waitKind = 1;
                    co.resumeTime = Time.timeD + ((WaitForSeconds)y).seconds;
                    return;
                }
                if (y is WaitForFixedUpdate)
                {
                    co.waitKind = 2;
                    return;
                }
                if (y is AsyncOperation)
                {
                    AsyncOperation op = (AsyncOperation)y;
                    co.waitKind = 4;
                    co.poll = () => op.isDone;
                    return;
                }
                if (y is WWW)
                {
                    WWW www = (WWW)y;
                    co.waitKind = 4;
                    co.poll = () => www.isDone;
                    return;
                }
                co.waitKind = 0;
                co.resumeFrame = Time.frames + 1;
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            foreach (Coroutine w in co.waiters.ToArray())
            {
                if (!w.done && !w.owner.destroyed)
                {
                    Step(w);
                }
            }
            co.waiters.Clear();
        }

        internal static void StopCoroutines(MonoBehaviour owner, System.Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (ReferenceEquals(co.owner, owner) && match(co))
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
            }
        }

        private static void RunCoroutines(int kind)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.waitKind != kind && !(kind == 0 && (co.waitKind == 1 || co.waitKind == 4)))
                {
                    continue;
                }
                bool ready;
                switch (co.waitKind)
                {
                    case 0: ready = Time.frames >= co.resumeFrame; break;
                    case 1: ready = Time.timeD >= co.resumeTime - 1e-6; break;
                    case 2: ready = true; break;
                    case 4: ready = co.poll == null || co.poll(); break;
                    default: ready = false; break;
                }
                if (ready)
                {
                    Step(co);
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            Invocation inv = new Invocation();
            inv.owner = owner;
            inv.name = name;
            inv.time = Time.timeD + time;
            inv.repeat = repeat;
            invokes.Add(inv);
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (name == null || i.name == name));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return invokes.Exists(i => ReferenceEquals(i.owner, owner) && (name == null || i.name == name));
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.timeD < inv.time - 1e-6)
                {
                    continue;
                }
                if (inv.owner.destroyed)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (inv.repeat > 0)
                {
                    inv.time += inv.repeat;
                }
                else
                {
                    invokes.Remove(inv);
                }
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.name, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
                    continue;
                }
                Invoke(inv.owner, m, null);
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                DestroyTree(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            Component c = obj as Component;
            if ((object)c != null)
            {
                Disable(c);
                if (c.awoken && c is MonoBehaviour)
                {
                    Call(c, "OnDestroy", null);
                }
                Forget(c);
                RemoveRef(c.owner.components, c);
                return;
            }
            obj.destroyed = true;
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                StopCoroutines(mb, co => true);
                CancelInvokes(mb, null);
            }
        }

        private static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.owner, list);
            }
        }

        private static void DestroyTree(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    Disable(c);
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.awoken && c is MonoBehaviour && !c.destroyed)
                    {
                        Call(c, "OnDestroy", null);
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    Forget(c);
                }
                RemoveRef(objects, g);
            }
            Transform p = go.transform.parentTransform;
            if ((object)p != null)
            {
                RemoveRef(p.children, go.transform);
            }
        }

        private static void RunDestroys()
        {
            while (true)
            {
                List<Object> due = new List<Object>();
                destroyQueue.RemoveAll(kv =>
                {
                    bool now = Time.timeD >= kv.Value - 1e-6 || kv.Key.destroyed;
                    if (now)
                    {
                        due.Add(kv.Key);
                    }
                    return now;
                });
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
            }
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null)
            {
                throw new System.ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcRoot = original as GameObject;
            if ((object)srcRoot == null && original is Component)
            {
                srcRoot = ((Component)original).gameObject;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if ((object)srcRoot == null)
            {
                Object copy = (Object)System.Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, typeof(Object), map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            deferring++;
            GameObject clone;
            try
            {
                clone = CloneTree(srcRoot, null, map);
                clone.name = srcRoot.name + "(Clone)";
                clone.transform.localPosition = position ?? srcRoot.transform.position;
                clone.transform.localRotation = rotation ?? srcRoot.transform.rotation;
                foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                {
                    Component src = kv.Key as Component;
                    if ((object)src == null)
                    {
                        continue;
                    }
                    Component dst = (Component)kv.Value;
                    if (src is Transform)
                    {
                        if (src is RectTransform)
                        {
                            CopyFields(src, dst, typeof(Transform), map);
                        }
                        continue;
                    }
                    CopyFields(src, dst, typeof(MonoBehaviour), map);
                    if (src is Behaviour)
                    {
                        ((Behaviour)dst).enabledFlag = ((Behaviour)src).enabledFlag;
                    }
                }
            }
            finally
            {
                deferring--;
            }
            FlushAwake();
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<object, object> map)
        {
            GameObject g = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            g.selfActive = src.selfActive;
            g.layer = src.layer;
            g.tag = src.tag;
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            if ((object)parent != null)
            {
                g.transform.parentTransform = parent.transform;
                parent.transform.children.Add(g.transform);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)System.Activator.CreateInstance(c.GetType(), true);
                copy.owner = g;
                g.components.Add(copy);
                map[c] = copy;
                pendingAwake.Add(copy);
            }
            foreach (Transform child in src.transform.children)
            {
                CloneTree(child.owner, g, map);
            }
            return g;
        }

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // Copies the fields declared below stopType; references into the copied tree are
        // redirected to the copies; arrays, lists and [Serializable] classes of the game are copied.
        private static void CopyFields(object src, object dst, System.Type stopType, Dictionary<object, object> map)
        {
            for (System.Type t = src.GetType(); t != null && t != stopType && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
                {
                    break;
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied here, private ones included, unless it is
                    // marked NonSerialized, readonly or a delegate. Unity's Instantiate copies
                    // only serialized fields, meaning public ones or those marked SerializeField.
                    // So a private plain field keeps the original's value in this stub, where in
                    // Unity it would keep the value its initializer gave the new instance.
                    if (f.IsDefined(typeof(System.NonSerializedAttribute), false) || typeof(System.Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly)
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            object mapped;
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            if (value is Object)
            {
                return value;
            }
            System.Delegate d = value as System.Delegate;
            if (d != null)
            {
                System.Delegate result = null;
                foreach (System.Delegate one in d.GetInvocationList())
                {
                    object target;
                    System.Delegate copy = one.Target != null && map.TryGetValue(one.Target, out target)
                        ? System.Delegate.CreateDelegate(one.GetType(), target, one.Method) : one;
                    result = System.Delegate.Combine(result, copy);
                }
                return result;
            }
            if (depth > 6)
            {
                return value;
            }
            System.Type vt = value.GetType();
            System.Array arr = value as System.Array;
            if (arr != null)
            {
                System.Array copy = (System.Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)System.Activator.CreateInstance(vt);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth + 1));
                }
                return list;
            }
            if (vt.IsDefined(typeof(System.SerializableAttribute), false) && !(vt.Namespace ?? "").StartsWith("System"))
            {
                object copy = memberwiseClone.Invoke(value, null);
                for (System.Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly || !f.FieldType.IsValueType)
                        {
                            f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                        }
                    }
                }
                return copy;
            }
            // Any other reference, such as a Dictionary or a class without Serializable, ends up
            // shared by the original and the copy in this stub. Unity does not serialize those
            // types, so its clone holds whatever its own construction produced rather than the
            // original's object.
            return value;
        }

        // ---- scenes ----

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            loadQueue.Add(new KeyValuePair<string, AsyncOperation>(name, op));
        }

        internal static void LoadNow(string name, bool additive, AsyncOperation op)
        {
            if (EngineHost.BuildScenes != null && !EngineHost.BuildScenes.Contains(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (!additive)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && (object)go.transform.parentTransform == null && !go.keepOnLoad)
                    {
                        DestroyTree(go);
                    }
                }
                Application.loadedLevelNameValue = name;
                Time.levelLoadTime = Time.timeD;
            }
            bool ok = false;
            deferring++;
            try
            {
                ok = EngineHost.SceneBuilder != null && EngineHost.SceneBuilder(name);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                deferring--;
            }
            if (!ok)
            {
                Debug.LogError("Scene '" + name + "' could not be built: the player has no builder for it.");
            }
            FlushAwake();
            if (op != null)
            {
                op.done = true;
            }
        }

        // ---- the frame ----

        internal static void Frame(System.Action input)
        {
            Networking.ServiceUrl.FinishPending();
            Time.Advance();
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (StillLive(mb))
                {
                    RunStart(mb);
                }
            }
            if (input != null)
            {
                input();
                // Requests that the input started are answered in this frame, as they were when
                // the input came before it.
                Networking.ServiceUrl.FinishPending();
            }
            fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                RunPhase("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                RunCoroutines(2);
                Time.inFixedStep = false;
            }
            Physics.ProcessMouse();
            RunPhase("Update");
            RunInvokes();
            RunCoroutines(0);
            RunPhase("LateUpdate");
            // OnGUI runs once for the layout event and once for the repaint event, as the engine calls it.
            foreach (EventType type in new[] { EventType.Layout, EventType.Repaint })
            {
                // Only Layout and Repaint reach OnGUI in this stub; mouse and keyboard events
                // never do. Unity also calls OnGUI once for each input event, such as MouseDown or
                // KeyDown, with Event.current set to it.
                Event.current = new Event { type = type };
                RunPhase("OnGUI");
            }
            Event.current = null;
            RunDestroys();
            // Loads asked for during these loads wait for the next frame.
            KeyValuePair<string, AsyncOperation>[] loads = loadQueue.ToArray();
            loadQueue.Clear();
            foreach (KeyValuePair<string, AsyncOperation> load in loads)
            {
                LoadNow(load.Key, load.Value is AdditiveLoad, load.Value);
            }
            FlushAwake();
            Input.EndFrame();
        }

        internal sealed class AdditiveLoad : AsyncOperation
        {
        }

        internal static void QuitMessages()
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour && !c.destroyed)
                    {
                        Call(c, "OnApplicationQuit", null);
                    }
                }
            }
        }

        internal static void ResetAll()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            pendingAwake.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            loadQueue.Clear();
            assetCache.Clear();
            deferring = 0;
            buildingAsset = 0;
            fixedAccumulator = 0;
            EngineHost.QuitRequested = false;
            Application.loadedLevelNameValue = "";
            Time.ResetClock();
            Input.EndFrame();
            Input.mouse = Vector3.zero;
            // Reseeding with a fixed value makes every run after a Reset draw the same random
            // sequence, unlike Unity, whose seed differs from one launch to the next.
            Random.InitState(12345);
            GUI.color = Color.white;
            Physics.ResetState();
            Networking.ServiceUrl.FinishPending();
        }
    }
}
