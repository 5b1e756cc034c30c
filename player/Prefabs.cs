// The prefabs that scripts load with Resources.Load (the engine builds each once, as an asset).
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Prefabs
{
    public static readonly Dictionary<string, Func<Object>> All = new Dictionary<string, Func<Object>>
    {
        { "UniWebViewObject", () => Kit.Obj("UniWebViewObject").AddComponent<UniWebView>().gameObject },
    };

    public static Object Load(string name)
    {
        Func<Object> build;
        return All.TryGetValue(name, out build) ? build() : null;
    }
}
