/*
 * Logs game startup with device details read from Unity's SystemInfo: hardware model, operating
 * system, graphics device, processor type and system memory, all stored as strings.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/GameEvent_Startup")]
public class GameEvent_Startup : GameEvent {

	/// <summary>
	/// Leaves every device field unset; only the timed constructor fills them.
	/// </summary>
	public GameEvent_Startup()
	{
	}

	public GameEvent_Startup(float gameTime) : base(gameTime)
	{
		// Fill startup params based on what is available to Unity
		hardwareModel = SystemInfo.deviceModel;
		operatingSystem = SystemInfo.operatingSystem;
		graphicsDeviceName = SystemInfo.graphicsDeviceName;
		processorType = SystemInfo.processorType;
		// SystemInfo.systemMemorySize is an int, so it is converted here to match the string
		// property.
		systemMemorySize = SystemInfo.systemMemorySize.ToString();
	}

	// Class member variables
	public override string MessageType
	{
		get	{ return "GameEvent_Startup"; }
	}
	
	public string hardwareModel
	{
		// The property name differs from its key: the model is stored under "hardware".
		get { return (string) message["hardware"]; }
		set { message["hardware"] = value; }
	}
	
	public string systemMemorySize
	{
		get { return (string) message["systemMemorySize"]; }
		set { message["systemMemorySize"] = value; }
	}

	public string graphicsDeviceName
	{
		get { return (string) message["graphicsDeviceName"]; }
		set { message["graphicsDeviceName"] = value; }
	}

	public string processorType
	{
		get { return (string) message["processorType"]; }
		set { message["processorType"] = value; }
	}

	public string operatingSystem
	{
		get { return (string) message["operatingSystem"]; }
		set { message["operatingSystem"] = value; }
	}

	/// <summary>
	/// Makes no changes and returns the same instance, so it can be chained onto the constructor in
	/// one expression.
	/// </summary>
	public GameEvent_Startup addStartupParams()
	{
		// Return to allow chaining on the end
		return this;
	}
}
