using UnityEngine;

/// <summary>
/// The chef's cooking clip, "vertical" or "horizontal"; its end tells the station the dish is done.
/// </summary>
public class ChefAnimator : SpriteAnimator
{
}
