using UnityEngine;

/// <summary>
/// The dish's clips: "ready", "eat" (its end empties the dish) and "empty".
/// </summary>
public class DishAnimator : SpriteAnimator
{
}
