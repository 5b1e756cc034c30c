using UnityEngine;
using Holoville.HOTween;

public class Controller_BackButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	private void GotoLevelSelect()
	{		
		GameObject cam = GameObject.Find("Main Camera");
		
		// Pans the camera named "Main Camera" to x=0 over 0.5 s, then calls CleanUp.
		HOTween.To(cam.transform, 0.5f, new TweenParms()
            .Prop("position", new Vector3(0, 0, -50))
			.OnComplete(this.CleanUp));
	}
	
	public void CleanUp()
	{
	}
	
}
