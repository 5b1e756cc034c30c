/*
 * Hides the puppet's renderer from Start until Play is first called, so the puppet only appears
 * once an animation is requested.
 */
using UnityEngine;

public class AnimController_Puppet : AnimController
{
    protected override void Start()
    {
        base.Start();
        GetComponent<Renderer>().enabled = false;
    }

    public override void Play(string animName, AnimCompleteDelegate completionDelegate = null)
    {
        GetComponent<Renderer>().enabled = true;
        base.Play(animName, completionDelegate);
    }
}
