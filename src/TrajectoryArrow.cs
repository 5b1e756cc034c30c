using UnityEngine;

/// <summary>
/// The arrow shown after a flick: it points from the launch origin toward the target and its
/// length shows the launch strength (0 to 1).
/// </summary>
public class TrajectoryArrow : MonoBehaviour
{
	public float minLength = 1f;
	public float maxLength = 4f;

	public void LookAt(Vector2 target, Vector2 origin)
	{
		Vector2 direction = target - origin;
		transform.position = new Vector3(origin.x, origin.y, transform.position.z);
		transform.rotation = Quaternion.Euler(0f, 0f, (float)System.Math.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
	}

	public void SetStrength(float strength)
	{
		float length = minLength + (maxLength - minLength) * Mathf.Clamp01(strength);
		transform.localScale = new Vector3(length, transform.localScale.y, transform.localScale.z);
	}
}
