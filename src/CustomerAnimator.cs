using UnityEngine;

/// <summary>
/// The customer's clips: "menu", "emotion", "wait", "eat" and "leave".
/// </summary>
public class CustomerAnimator : SpriteAnimator
{
}
