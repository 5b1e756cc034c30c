using UnityEngine;

public class AIController_Infantry : AIController_TrackCharacter
{
	
	// Use this for initialization
	protected override void Start()
	{
    base.Start();
	}
	
	// Update is called once per frame
	protected override void Update()
	{
    base.Update();
	}
}
