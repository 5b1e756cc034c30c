using UnityEngine;

/// <summary>
/// An ice cover on a tile: a tap opens the minigame overlay, which unfreezes the tile when the
/// minigame is won.
/// </summary>
public class FrozenBlocker : Blocker
{
	public MinigameController Minigame;

	protected override void OnMouseUpAsButton()
	{
		if (!GameController_MM.Instance.Locked && blocked)
		{
			Minigame.StartMinigameTransition(this);
		}
	}
}
