using UnityEngine;

/// <summary>
/// Lets an object take in the water of droplets that hit it. Each listener says whether it took
/// the water; a droplet that was taken is used up.
/// </summary>
public class WaterAbsorber : MonoBehaviour
{
	public delegate bool AbsorbWaterDelegate(int waterAmount, Droplet droplet);
	public event AbsorbWaterDelegate OnAbsorbWater;

	public bool Absorb(int waterAmount, Droplet droplet)
	{
		if (!enabled || OnAbsorbWater == null)
		{
			return false;
		}
		bool absorbed = false;
		foreach (AbsorbWaterDelegate listener in OnAbsorbWater.GetInvocationList())
		{
			absorbed |= listener(waterAmount, droplet);
		}
		return absorbed;
	}
}
