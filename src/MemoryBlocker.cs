using UnityEngine;

/// <summary>
/// A memory card on a tile: a tap turns its symbol face up. The second card turned up either
/// matches the first (same SymbolIndex), and both tiles unfreeze, or both turn face down again
/// after HideDelay seconds.
/// </summary>
public class MemoryBlocker : Blocker
{
	public int SymbolIndex;
	public SpriteRenderer Symbol;
	public float HideDelay = 1f;

	/// <summary>
	/// The first card of the pair being turned, waiting for the second.
	/// </summary>
	private static MemoryBlocker faceUp;
	private bool shown;

	protected override void OnStart()
	{
		base.OnStart();
		show(false);
	}

	public bool IsFrozen()
	{
		return blocked;
	}

	public Tile GetParent()
	{
		return tile;
	}

	protected override void OnMouseUpAsButton()
	{
		if (GameController_MM.Instance.Locked || !blocked || shown)
		{
			return;
		}

		show(true);
		if (faceUp == null || !faceUp.blocked)
		{
			faceUp = this;
			return;
		}

		MemoryBlocker first = faceUp;
		faceUp = null;
		if (first.SymbolIndex == SymbolIndex)
		{
			first.Unfreeze();
			Unfreeze();
		}
		else
		{
			first.Invoke("hide", HideDelay);
			Invoke("hide", HideDelay);
		}
	}

	private void hide()
	{
		show(false);
	}

	private void show(bool on)
	{
		shown = on;
		if (Symbol != null)
		{
			Symbol.enabled = on;
		}
	}
}
