using UnityEngine;

public class AIController_BigGuy : AIController_TrackCharacter
{
	
  //Yeah we do not need to change any other behaviours for this yeah bay bay
  protected override void Start()
  {
    // Adds nothing; all behaviour comes from AIController_TrackCharacter.
    base.Start();
  }
  protected override void Update()
  {
    base.Update();
  }
}
