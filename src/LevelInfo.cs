using UnityEngine;

/// <summary>
/// Add this component to levels scenes so that game systems can easily query what level the player is in
/// </summary>
public class LevelInfo:MonoBehaviour 
{  
	/// <summary>
	/// The level identifier.
	/// Can be whatever you need it to be, just make sure it's unique and can be used as a key in the list of progress info objects.
	/// </summary>
	public int levelID = -1; 
	/// <summary>
	/// The name of the level as it would display to the user.
	/// </summary>
	public string levelName = "default_level_name";

	/// <summary>
	/// Returns the ID of this level.
	/// </summary>
	/// <value>The identifier.</value>
	public int LevelID 
	{ 
		get 
		{
			// Stays -1 unless set on the component in the scene, so each level scene needs its own
			// distinct value.
			return levelID;
		}
	}

	/// <summary>
	/// Gets the name the name of this level.
	/// </summary>
	/// <value>The name of the level.</value>
	public string LevelName
	{
		get
		{
			// Returns "default_level_name" when the scene leaves the field unset.
			return levelName;
		}
	}
}
