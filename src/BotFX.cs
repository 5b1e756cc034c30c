using UnityEngine;
using Prime31.GoKitLite;

/// <summary>
/// The start and end markers' effects: they pop in when the level starts, bounce and emit
/// particles on a win, and shrink away in the outro.
/// </summary>
public class BotFX : MonoBehaviour
{
	public ParticleSystem Particles;

	public void OnStart()
	{
		GoKitLite.instance.scaleFrom(transform, 0.5f, Vector3.zero, 0.25f, GoKitLiteEasing.Back.EaseOut);
	}

	public void Bounce()
	{
		GoKitLite.instance.scaleTo(transform, 0.5f, transform.localScale * 1.3f, 0, GoKitLiteEasing.Elastic.Punch);
	}

	public void Emit()
	{
		if (Particles != null)
		{
			Particles.Play();
		}
	}

	public void OnOutro()
	{
		GoKitLite.instance.scaleTo(transform, 0.5f, Vector3.zero, 0.25f, GoKitLiteEasing.Back.EaseIn);
	}
}
