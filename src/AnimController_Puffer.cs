/*
 * An animation controller that adds no behavior: Awake, Start and Update only call their base
 * versions.
 */
using UnityEngine;

public class AnimController_Puffer : AnimController {
    

    // -----
    // Awake
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start () {
        base.Start();
    }



    // ------
    // Update
    protected override void Update () {   	    
        base.Update();
    }
}
