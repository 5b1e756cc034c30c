using UnityEngine;
using Prime31.GoKitLite;

/// <summary>
/// A level's background particles; FadeOut fades their sprites to clear.
/// </summary>
public class SceneParticles : MonoBehaviour
{
	public void FadeOut(float seconds)
	{
		foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
		{
			Color clear = sprite.color;
			clear.a = 0;
			GoKitLite.instance.colorToSprite(sprite.transform, seconds, clear, 0);
		}
	}
}
