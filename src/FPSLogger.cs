using UnityEngine;

[AddComponentMenu("DradetixTest/FPSLogger")] 

public class FPSLogger : MonoBehaviour {
	int counter = 0;
	public int numParticles;
	// Use this for initialization
	void Start () {
		counter = 0;
	}
	
	// Update is called once per frame
	void Update () {
		counter++;
		// Logs frame times for the first 4000 frames only.
		if(counter > 4000)
			return;
		Debug.Log(""+ Time.deltaTime);
	}
}
