using UnityEngine;

/// <summary>
/// Base of the components on StaticGlobals. Their object is kept across scene loads, since it
/// carries the running game's identity, session and login from one scene to the next.
/// </summary>
public class Manager : MonoBehaviour
{
    protected virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnDestroy()
    {
    }
}
