using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Marks its parent Tile as one of a linked group: when the player turns one tile of the group,
/// the others turn with it.
/// </summary>
public class LinkedTile : MonoBehaviour
{
	public int Group;

	/// <summary>
	/// Sent by Tile.DoRotateAction, so only the player's turns spread to the group.
	/// </summary>
	void OnRotateAction()
	{
		foreach (LinkedTile other in groupMates())
		{
			other.transform.parent.GetComponent<Tile>().Rotate();
		}
	}

	/// <summary>
	/// The grid ids of the other tiles of the group, "|"-separated.
	/// </summary>
	public string GetLinkedTilesAsString()
	{
		string linked = string.Empty;
		foreach (LinkedTile other in groupMates())
		{
			if (linked.Length > 0)
			{
				linked += "|";
			}
			linked += other.transform.parent.GetComponent<Tile>().GetID();
		}
		return linked;
	}

	private List<LinkedTile> groupMates()
	{
		List<LinkedTile> mates = new List<LinkedTile>();
		foreach (LinkedTile other in FindObjectsOfType<LinkedTile>())
		{
			if (other != this && other.Group == Group)
			{
				mates.Add(other);
			}
		}
		return mates;
	}
}
