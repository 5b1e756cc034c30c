/*
 * When scaleOrtho is set, rescales the camera's orthographic size once at start so the horizontal
 * extent matches what targetAspect would show.
 */
using UnityEngine;

[AddComponentMenu("2D Framework/Camera/GUI Camera")]
public class Controller_CameraGUI : Controller {

	// ** Properties **
	public bool scaleOrtho;
	public float targetAspect = 1.77778f; // 16:9 == 1.77778f
		
	// Use this for initialization
	protected override void Start () {
		base.Start();
		if( scaleOrtho )
			GetComponent<Camera>().orthographicSize = this.getAdjustedOrthoSize(GetComponent<Camera>().orthographicSize);
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}
	
	protected float getAdjustedOrthoSize(float orthoSize)
	{
		// For example, size 5 on a 4:3 camera becomes 5 × 1.7778 / 1.3333, about 6.67.
		return orthoSize * (targetAspect/GetComponent<Camera>().aspect);
	}
	
	public float getAspectConversionRatio()
	{
		return targetAspect/GetComponent<Camera>().aspect;
	}
}
