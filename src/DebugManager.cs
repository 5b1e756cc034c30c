using UnityEngine;

/// <summary>
/// Sits on StaticGlobals and says which kinds of debug text the objects' labels show.
/// </summary>
public class DebugManager : MonoBehaviour
{
	public enum DebugMode { MISC }
}
