using UnityEngine;

/// <summary>
/// Has no behaviour; nothing here can win or lose a level.
/// </summary>
public class LevelController_Survival : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
