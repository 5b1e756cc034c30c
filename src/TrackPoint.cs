using UnityEngine;

[AddComponentMenu("2D Framework/Track/Points/TrackPoint")]
public class TrackPoint : MonoBehaviour {
	
	// Use this for initialization
	protected virtual void Awake() {
	}
	
	// Update is called once per frame
	protected virtual void Update() {
	}
	
	protected virtual void OnDestroy () {
	}
	
	protected virtual void Start () {
	}
}
