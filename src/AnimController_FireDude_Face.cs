using UnityEngine;

/// <summary>
/// Animation controller for the face; assigning Face plays the animation of that name.
/// </summary>
public class AnimController_FireDude_Face : AnimController
{
	//Here are the private vars
	private string currentFace;
	
	//Here are all of the properties
	public string Face
	{
		get { return currentFace;}
		// Setting Face always replays the animation, even if the value is unchanged.
		set { currentFace = value; Play(currentFace); }
	}
	
	//Here are the methods
	
	//  Awake
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	//  Start
	protected override void Start ()
	{
		base.Start ();
	}
	
	//  Update
	protected override void Update ()
	{
		base.Update ();
	}

	//  States
	protected override void InitStates ()
	{
		base.InitStates( );
	}
}
