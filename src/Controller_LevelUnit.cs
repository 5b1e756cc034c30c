using UnityEngine;
using Holoville.HOTween;

public class Controller_LevelUnit : MonoBehaviour {
	

	/// <summary>
	/// LevelSelectController loads the scene named here when this unit's button is pressed.
	/// </summary>
	public string levelName;
	public int targetLevel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
