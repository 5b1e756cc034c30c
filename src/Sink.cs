using UnityEngine;

/// <summary>
/// The sink: tapping it sends the waiter to wash the dishes he holds.
/// </summary>
public class Sink : ActionTargetObject
{
	protected virtual void OnMouseDown()
	{
		GameObject.Find("GameController").GetComponent<GameController>().notifySinkTouched(this);
	}
}
