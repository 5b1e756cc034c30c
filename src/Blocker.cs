using UnityEngine;

/// <summary>
/// A cover on a tile (a child object of the Tile with its own collider). While blocked, the tile is
/// frozen: it neither turns nor carries a path, and taps reach the blocker instead of the tile.
/// </summary>
public class Blocker : MonoBehaviour
{
	protected bool blocked;
	protected Tile tile;

	void Start()
	{
		OnStart();
	}

	protected virtual void OnStart()
	{
		tile = transform.parent.GetComponent<Tile>();
		blocked = true;
		tile.Freeze();
	}

	protected virtual void OnMouseUpAsButton()
	{
	}

	/// <summary>
	/// Gives the tile back to the player: its collider takes the taps again, and the path is
	/// checked, since the tile's entrances are open once more.
	/// </summary>
	public void Unfreeze()
	{
		blocked = false;
		GetComponent<BoxCollider2D>().enabled = false;
		tile.Unfreeze();
		GameController_MM.Instance.QueuePathUpdate();
	}
}
