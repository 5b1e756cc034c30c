using UnityEngine;

/// <summary>
/// When Enabled is false, Vibrate does nothing. The flag starts true and is not persisted here.
/// </summary>
public class VibrationManager : MonoBehaviour {
	
	// private: instance variables
	private bool m_enabled = true;
	
	public VibrationManager() {}
	
	// property to check if vibration is turned on
	public bool Enabled {
		get { return this.m_enabled; }
		set { this.m_enabled = value; }
	}
	
	// public: method to call vibration (you can call it only from your scripts)
	public void Vibrate()
	{
		// execute vibration call only when it's enabled in the game settings or
		// in inspector in the property of eg. player
		if (Enabled) {
			Handheld.Vibrate();
		}
	}
}
