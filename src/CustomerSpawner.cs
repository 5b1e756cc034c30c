using UnityEngine;

/// <summary>
/// Holds the number of allowed emotions, which defaults to all seven in Customer.Emotion.
/// </summary>
public class CustomerSpawner : MonoBehaviour {
	
	public int numAllowedEmotions = 7;

	protected GameController gameController;

	// Use this for initialization
	protected virtual void Start () {
		gameController = GetComponent<GameController>();
	}
	
	// Update is called once per frame
	protected virtual void Update () {

	}

}
