using UnityEngine;

public class AIController_Imp : AIController_TrackCharacter
{
	
	// Use this for initialization
	protected override void Start()
	{
    // Adds nothing; all behaviour comes from AIController_TrackCharacter.
    base.Start();
	}
	
	// Update is called once per frame
	protected override void Update()
	{
    base.Update();
	}
}
