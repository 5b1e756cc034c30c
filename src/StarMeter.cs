using UnityEngine;

/// <summary>
/// Shows a number of stars, 0 to 5, whole and partial, in its TextMesh.
/// </summary>
public class StarMeter : MonoBehaviour
{
	protected float stars;

	public void displayStars(float numStars)
	{
		stars = Mathf.Clamp(numStars, 0.0f, 5.0f);
		int whole = (int)stars;
		string text = new string('*', whole);
		if (stars - whole >= 0.5f)
		{
			text += "+";
		}
		GetComponent<TextMesh>().text = text;
	}
}
