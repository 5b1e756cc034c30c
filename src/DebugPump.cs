/*
 * Debug aid: each press of the configured key adds amountOfWater to this object's Attribute_Basic,
 * if there is one.
 */
using UnityEngine;

public class DebugPump : MonoBehaviour 
{
    public KeyCode key;
	private Attribute_Basic attribute;
	public int amountOfWater = 1;
	
	protected virtual void Start()
	{
		attribute = GetComponent<Attribute_Basic>();	
	}
	
	protected virtual void Update()
	{
		if (attribute != null && Input.GetKeyDown(key))
		{
			attribute.Water += (amountOfWater);
		}
	}
}
