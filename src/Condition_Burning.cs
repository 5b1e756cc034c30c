using UnityEngine;

/// <summary>
/// Fire on a character: it loses health each second while the condition lasts.
/// </summary>
public class Condition_Burning : Condition
{
	public float damagePerSecond = 1f;

	protected override void ConditionUpdate()
	{
		Attribute_Basic attributes = GetComponent<Attribute_Basic>();
		if (attributes != null)
		{
			attributes.Health -= damagePerSecond * Time.deltaTime;
		}
	}
}
