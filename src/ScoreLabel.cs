using UnityEngine;

/// <summary>
/// A floating score text: it rises for its duration and then removes itself.
/// </summary>
public class ScoreLabel : MonoBehaviour
{
	public float duration = 1.0f;
	public Vector3 riseVelocity = new Vector3(0f, 2f, 0f);

	private float timer;

	public void SetText(string text)
	{
		tk2dTextMesh mesh = GetComponentInChildren<tk2dTextMesh>();
		if (mesh != null)
		{
			mesh.text = text;
			mesh.Commit();
		}
		UnityEngine.UI.Text uiText = GetComponentInChildren<UnityEngine.UI.Text>();
		if (uiText != null)
		{
			uiText.text = text;
		}
	}

	void Update()
	{
		transform.position += riseVelocity * Time.deltaTime;
		timer += Time.deltaTime;
		if (timer >= duration)
		{
			Destroy(gameObject);
		}
	}
}
