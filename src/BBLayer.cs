using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Brigade/Layers/BBLayer")]
public class BBLayer : MonoBehaviour {
	List<BBLayer> childLayers = new List<BBLayer>();

	public Camera viewCamera;
	public float addedParallaxDepth = 0;

	private BBLayer parentLayer;
	private Vector3 storedCameraPosition;
	
	/// <summary>
	/// Child layers are ordered by name, so renaming a layer changes its depth order.
	/// </summary>
	private static int CompareBBLayers(BBLayer layer1, BBLayer layer2)
	{
		return String.Compare (layer1.name, layer2.name);
	}

	// Use this for initialization
	protected virtual void Start () {
		foreach (Transform childTransform in transform) {
			BBLayer child = childTransform.GetComponent<BBLayer>();
			if(child != null){
				childLayers.Add (child);	
			}
			// Sorted after each child, so the list is in name order once the loop ends.
			childLayers.Sort (CompareBBLayers);
		}
			parentLayer = (transform.parent != null) ? transform.parent.GetComponent<BBLayer>() : null;
			
		//VivaLayout Support
		if (viewCamera == null) {
			// Walks up the hierarchy to the nearest camera, falling back to Camera.main.
			var temp = transform;
			while(temp && !temp.GetComponent<Camera>()) {
				temp = temp.parent;
			}
			if(temp && temp.GetComponent<Camera>()) {
				viewCamera = temp.GetComponent<Camera>();
			}
			if (viewCamera == null) {
				viewCamera = Camera.main;
			}
		}
		storedCameraPosition = viewCamera.transform.position;
	}

	// UpdateParallax
	void updateParallax() {
		// Skips the work on frames where the camera has not moved.
		if (storedCameraPosition == viewCamera.transform.position) {
			return;
		}
		Vector3 delta = viewCamera.transform.position - storedCameraPosition;
		delta.z = 0;
		// A depth of 0 keeps the layer fixed in local space; 1 moves it with the camera by the
		// same amount.
		delta *= addedParallaxDepth;
		transform.localPosition = (transform.localPosition + delta);
		storedCameraPosition = viewCamera.transform.position;
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		updateParallax ();
	}

	/// <summary>
	/// Lays child layers out along z in name order, each starting where the previous one's children
	/// ended. The returned value is the z span used plus one, as a step down z (always negative).
	/// </summary>
	protected float UpdateLayerDepths () {
		foreach (Transform childTransform in transform) {
			LayerObject child = childTransform.GetComponent<LayerObject>();
			if(child != null){
				//y is downward. This check ensures that the Layer Objects remain on Z=0, to prevent sorting problems
				child.transform.localPosition = new Vector3(child.transform.localPosition.x, child.transform.localPosition.y, 0);
			}
		}
		// With a layer at z 0 and two child layers each returning -1, children sit at 0 and -1 and
		// this returns -3.
		float currentDepth = this.transform.localPosition.z;
		foreach(BBLayer childLayer in childLayers) {
			childLayer.transform.localPosition = new Vector3(childLayer.transform.localPosition.x, childLayer.transform.localPosition.y, currentDepth);
			//y is downward
			currentDepth += childLayer.UpdateLayerDepths();
		}
		return (currentDepth - this.transform.localPosition.z -1); //offset z by one


	}
	public void UpdateLayerRoot () {
		if (parentLayer == null) {
			UpdateLayerDepths ();
		}
		else {
			// Depths are always recomputed from the topmost layer so siblings stay consistent.
			parentLayer.UpdateLayerRoot();
		}
	}

	//passes thru to the primary camera
	public Vector3 ScreenToWorld (Vector2 screenPosition) {
			// The returned z is replaced by this layer's world z so the point lies on the layer's
			// plane.
			Vector3 worldPos = viewCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
			//the point is currently inverted.
			worldPos.z = transform.position.z;
			return worldPos;
	}
	
	public Vector3 WorldToScreen (Vector3 worldPosition) {
			return viewCamera.WorldToScreenPoint(worldPosition);
	}
	
	//converts the supplied screenPosition to a point in local space (position relative to the BBLayer parent)
	public Vector3 ScreenToWorldLocal (Vector2 screenPosition) {
		Vector3 worldPos = viewCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0)); //gives us position in World point (Relative to world
		//the point is currently inverted.
		worldPos.z = transform.position.z;
		Debug.Log("Raw WorldPosition: "+worldPos);
		return transform.InverseTransformPoint(worldPos);
	}
	public Vector3 WorldToScreenLocal (Vector3 localPosition) {
			// Takes a point in this layer's local space, as ScreenToWorldLocal gives it, to the screen.
			return viewCamera.WorldToScreenPoint(transform.TransformPoint(localPosition));
	}

	//passes thru to the primary camera
	public Ray ScreenToRay (Vector2 screenPosition) {
			return viewCamera.ScreenPointToRay(new Vector3(screenPosition.x, screenPosition.y, 0));
	}

	/// <summary>
	/// Returns degrees from 0 to 360 measured counterclockwise from +x; a zero vector gives no
	/// meaningful angle.
	/// </summary>
	public static double GetRotationFromDirection (Vector3 direction) { //use a LayerObject for direction
		direction.Normalize (); //we want a unit vector
		Vector3 UP = new Vector3(0,1,0);
		Vector3 RIGHT = new Vector3(1,0,0);
		double dot = Vector3.Dot (direction, RIGHT);
		double sign = Vector3.Dot (direction, UP);

		// Acos only spans 0 to 180, so below the x axis the cosine is mirrored and 180 added;
		// (0,-1) gives 90 + 180 = 270.
		if (sign <0) { //Left side of sin function from 90-180, and 180-270
			dot = -dot;
		}
		double angle = Math.Acos (dot) * (180 / Math.PI);
		if(sign < 0) {
			angle += 180;
		}
		return angle;
	}

}
