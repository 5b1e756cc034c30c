/*
 * Imp animation controller that passes Awake, Start and Update unchanged to the shared
 * AnimController base.
 */
using UnityEngine;

using AnimationOrTween;

public class AnimController_Imp : AnimController
{
    protected override void Awake ()
    {
        base.Awake ();
    }

    protected override void Start ()
    {
        base.Start ();
    }

    protected override void Update ()
    {
        base.Update ();
    }
}
