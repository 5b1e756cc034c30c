using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A cover on a tile that stays until a path check finds the tile connected to the start or the
/// end point; then it goes away for good.
/// </summary>
public class RevealBlocker : MonoBehaviour
{
	public void CheckConnected(List<Vector2> pointsOnPath)
	{
		Vector2 coord = GameController_MM.Instance.TileGrid.transformToCoord(transform.parent);
		if (pointsOnPath.Contains(coord))
		{
			gameObject.SetActive(false);
		}
	}
}
