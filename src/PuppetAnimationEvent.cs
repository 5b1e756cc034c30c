/*
 * A scene event that plays each named animation on a puppet in list order. Each next animation
 * starts from the previous one's completion callback, and the event completes after the last one.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuppetAnimationEvent : SceneEvent
{
    public AnimController_Puppet Puppet;
    public List<string> animsToPlay;

    /// <summary>
    /// Index into animsToPlay. It starts at 0 and only increases.
    /// </summary>
    private int currentAnim;

    protected override void Start ()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void ActiveBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        base.ActiveBegin(beginState, endState);
        // Play also makes the puppet visible, since its renderer stays hidden until its first
        // Play.
        Puppet.Play(animsToPlay[currentAnim], onAnimComplete);
    }

    public void onAnimComplete(string anim)
    {
        ++currentAnim;

        if (currentAnim < animsToPlay.Count)
        {
            Puppet.Play(animsToPlay[currentAnim], onAnimComplete);
        }
        else
        {
            GotoState("complete");
        }
    }
}
