using UnityEngine;

/// <summary>
/// A child text of a track object that collects its debug lines, one per mode.
/// </summary>
public class DebugLabel : MonoBehaviour
{
	private string text = string.Empty;

	public void AppendDebugText(string newText, DebugManager.DebugMode mode)
	{
		text += (text == string.Empty ? string.Empty : "\n") + mode + ": " + newText;
		tk2dTextMesh mesh = GetComponent<tk2dTextMesh>();
		if (mesh != null)
		{
			mesh.text = text;
			mesh.Commit();
		}
	}
}
