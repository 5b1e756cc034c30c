/*
 * Builds a quad mesh in Start and sizes it to the main camera's orthographic view in Refresh,
 * which is public so it can be called again.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Graphics/WaterCompositor")]
public class WaterCompositor : MonoBehaviour {
	public void Refresh() {
		Camera cam = Camera.main;
		if (cam == null) {
			Debug.LogWarning("WaterCompositor: No Main Camera. Cannot refresh WaterCompositor");
			return;
		}
		
		float h = cam.orthographicSize;
		float w = 2 * h;
		// With orthographicSize h, the quad spans x from -2h to 2h and y from -h to h; for h of 5
		// that is -10 to 10 by -5 to 5.
		GetComponent<MeshFilter>().mesh.vertices = new Vector3[]{
			new Vector3 (-w, -h, 0),
			new Vector3 (w, -h, 0),
			new Vector3 (w, h, 0),
			new Vector3 (-w, h, 0)
		};
	}
	
	protected virtual void Awake() {		
	}
	
	protected virtual void Start() {
		Mesh mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = mesh;
		
		mesh.vertices = new Vector3[]{
			new Vector3 (-1, -1, 0),
			new Vector3 (1, -1, 0),
			new Vector3 (1, 1, 0),
			new Vector3 (-1, 1, 0)
		};
		
		// The u coordinates run from 1 to 0 going left to right, so the texture is mirrored
		// horizontally.
		mesh.uv = new Vector2[]{
			new Vector3(1, 0),
			new Vector3(0, 0), 
			new Vector3(0, 1), 
			new Vector3(1, 1)
		};
		
		mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
		
		Refresh();
	}
	
	protected virtual void Update() {
	}
}
