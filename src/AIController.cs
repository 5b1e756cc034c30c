using UnityEngine;

public class AIController : Controller
{
  //This character will be controlled by the AI
  public Character character;
  //Tell this AI to be on, or off. It might be useful to turn off an AI for certain cutscenes
  private bool _AIEnabled = false;
  //Tell this AI character to be on or off
  public bool AIEnabled
  {
    get { return _AIEnabled; }
    set { _AIEnabled = value; }
  }

  //This delegate can be set so certain AI functions and behaviours can be dynamically updated
  private delegate void UpdateDelegate();
  //This active update delegate is custom fit to the active state
  private UpdateDelegate ActiveUpdate;

  protected override void InitStates()
  {
    //Pass this back to the base init function
    base.InitStates();
  }

  protected override void Awake()
  {
    //Call the super behaviour
    base.Awake();
    //Did this AI controlled fellow get his character object
    if (character == null)
    {
      //No, go find a character to grab your data from
      character = GetComponent<Character>();
    }
    //Time to possess this character we have found
    Possess(character);

  }

  //At start set the update delegate
  protected override void Start()
  {
    //Call the super behaviour
    base.Start();
    //Set the initial delegaet
    ActiveUpdate = MainUpdate;
  }
	
  //Just invoke
  protected override void Update ()
	{
    // Runs the delegate picked by Start, OnPause or OnResume. It stays null until Start, so an
    // Update before Start would throw.
    ActiveUpdate();
	}

  //Default AI behaviour
  protected virtual void AIUpdate()
  {
  }

  //Give this AI some data to control
  public virtual bool Possess(Character victim)
  {
    //Bullshit input error check. Why would we ever what to possess a nonexistent object
    if (victim == null)
    {
      //Thats done!
      return false;
    }
    //Does this character want me controlling them?
    if (!victim.OnPossess(this))
    {
      // When the character refuses, the old character reference is kept unchanged.
      return false;
    }
    //Set your new pal as your current character
    character = victim;
    
    //And been! You got a new friend!
    return true;
  }

  /// <summary>
  /// Swapping in PausedUpdate stops AIUpdate while the base update still ticks.
  /// </summary>
  public override void OnPause()
  {
    base.OnPause();
    //Ok the game is paused this is the only change we need to supply to the thingie
    ActiveUpdate = PausedUpdate;
  }

  public override void OnResume()
  {
    base.OnResume();
    //Resume the main update function since the game is unpaused
    ActiveUpdate = MainUpdate;
  }


  //Delegated to update while the game is not paused
  private void MainUpdate()
  {
    //Call the super update
    base.Update();
    //If thsi AI is enabled then preform the custom AI update
    if (AIEnabled)
    {
      // AIEnabled starts false, so no AI decisions are made until something sets it to true.
      AIUpdate();
    }
  }
  /// <summary>
  /// Same as MainUpdate but without AIUpdate, so the state machine keeps running while paused.
  /// </summary>
  private void PausedUpdate()
  {
    //Update the super update
    base.Update();
  }
}
