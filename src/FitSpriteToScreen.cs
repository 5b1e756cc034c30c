using UnityEngine;

/// <summary>
/// Stretches a unit-sized sprite under the camera over the camera's whole orthographic view.
/// </summary>
public class FitSpriteToScreen : MonoBehaviour
{
	public void FitToScreen()
	{
		Camera cam = GetComponentInParent<Camera>();
		float height = cam.orthographicSize * 2f;
		transform.localScale = new Vector3(height * cam.aspect, height, 1f);
	}
}
