using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gives some tiles of a level another look, picked at random from Shapes: the "latent
/// inhibition" tiles, which turn and connect like any other tile. Share is the chance for each
/// tile; with no Shapes every tile keeps its look.
/// </summary>
public class ShuffleBlockedController : MonoBehaviour
{
	public static ShuffleBlockedController Instance;

	public List<Sprite> Shapes = new List<Sprite>();
	public float Share;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// True when the renderer was given a shape.
	/// </summary>
	public bool AssignShape(SpriteRenderer renderer)
	{
		if (Shapes.Count == 0 || Random.value >= Share)
		{
			return false;
		}
		renderer.sprite = Shapes[Random.Range(0, Shapes.Count)];
		return true;
	}
}
