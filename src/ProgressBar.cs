using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A bar from 0 to MaxValue showing CurrentValue, with optional markers and named events along it.
/// A "default" event stretches the bar to its value; other events mark points on it.
/// </summary>
public class ProgressBar : MonoBehaviour
{
	private float maxValue = 0f;
	private float currentValue;
	private List<float> markers = new List<float>();
	private List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();

	public float MaxValue
	{
		get { return maxValue; }
	}

	public float CurrentValue
	{
		get { return currentValue; }
		set { currentValue = Mathf.Clamp(value, 0f, maxValue); }
	}

	public void Initialize(float max, float current = 0, List<float> markers = null)
	{
		maxValue = max;
		this.markers = markers != null ? new List<float>(markers) : new List<float>();
		CurrentValue = current;
	}

	public void addEvent(float value, string name)
	{
		if (name == "default" && value > maxValue)
		{
			maxValue = value;
		}
		events.Add(new KeyValuePair<float, string>(value, name));
	}
}
