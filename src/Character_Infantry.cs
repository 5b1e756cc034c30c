/*
 * Infantry fighter whose Start and Update only pass through to Character_Fighter.
 */
using UnityEngine;

using AnimationOrTween;

public class Character_Infantry : Character_Fighter
{
	protected override void Start ()
    {
        base.Start();
    }

	protected override void Update ()
    {
        base.Update();
    }
}
