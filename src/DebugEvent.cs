/*
 * A minimal log message that carries one float, "paddingFloat", which is -1 when no value is
 * given.
 */
using UnityEngine;

public class DebugEvent : LogMessage {		
	public DebugEvent()
	{
		PaddingFloat = -1;
	}

	public DebugEvent(float pad)
	{
		PaddingFloat = pad;
	}
	
	public float PaddingFloat
	{
		get { return (float) message["paddingFloat"]; }
		set { message["paddingFloat"] = value; }
	}
	
	public override string MessageType
	{
		get	{ return "DebugEvent"; }
	}
	
}
