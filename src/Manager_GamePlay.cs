/*
 * Base for gameplay managers: empty virtual Unity callbacks that subclasses override.
 */
using UnityEngine;

public class Manager_GamePlay : MonoBehaviour {
	
	protected virtual void Awake() { }
	protected virtual void OnDestroy() { }
	protected virtual void Start() { }
	protected virtual void Update() { }

}
