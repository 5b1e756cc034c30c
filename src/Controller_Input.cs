using UnityEngine;

public class Controller_Input : MonoBehaviour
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
