/*
 * An AI controller that adds nothing to its track-character base, only forwarding Start and
 * Update.
 */
using UnityEngine;

public class AIController_FirePrince : AIController_TrackCharacter {
    
    // -----
    // Start
    protected override void Start () {
        base.Start();
    }



    // ------
    // Update
    protected override void Update () {
        base.Update();
    }
}
