using UnityEngine;

public class AIController_Hank : AIController_TrackCharacter
{
	
  //Start and yes I am aware this is not required (YET) used for argument structure
  protected override void Start()
  {
    // Adds nothing yet; all behaviour comes from AIController_TrackCharacter.
    base.Start();
  }

  //Guess what time it is YAY
  protected override void Update()
  {
    //Bet the super update is golden yeah
    base.Update();
  }
}
