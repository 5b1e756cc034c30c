using UnityEngine;

public class Shaker : MonoBehaviour {

    public Transform target;
    /// <summary>
    /// Shaking advances one step per 1/60 s; a long frame still applies only one step.
    /// </summary>
    protected const float TIME_DIVISION = (1.0f / 60.0f);
    protected float shakeFrames;
    protected float MaxShakeFrames;
    protected Vector3 originalPosition;
    protected Vector3 shakeAmount;
    protected float timeCounter;
	
    // Use this for initialization
	void Start () {
        if (target == null) {
            target = GetComponent<Transform>();
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (shakeFrames > 0.0f) {
            timeCounter -= Time.deltaTime;
            if (timeCounter > 0.0f) {
                return;
            }

            Vector3 shake = new Vector3(GetRandomShake(shakeAmount.x), GetRandomShake(shakeAmount.y), 0.0f);
            target.position = originalPosition + shake;
            shakeFrames -= 1.0f;
            timeCounter = TIME_DIVISION;
            // The last step ends at the rest position.
            if (shakeFrames <= 0.0f) {
                target.position = originalPosition;
            }
        }
	}
	
    /// <summary>
    /// Shakes the camera with a hardcoded decaying rate
    /// </summary>
    /// <param name="magnitudeX">Magnitude along the X</param>
    /// <param name="magnitudeY">Magnitude along the Y</param>
    public void Shake(float shakeTimeInSeconds, float magnitudeX, float magnitudeY)
    {
        // Restores the rest position first so a new shake doesn't build on an earlier offset.
        if (shakeFrames > 0.0f)
        {
            target.position = originalPosition;
        }
        else
        {
            originalPosition = target.position;
        }

        // Example: 0.5 s gives Floor(30) = 30 steps; anything under 1/60 s gives zero steps and no
        // shake.
        shakeFrames = MaxShakeFrames = Mathf.Floor(shakeTimeInSeconds*60.0f);
        shakeAmount = new Vector3(magnitudeX, magnitudeY, 0.0f);
        Debug.Log("Shaker: Shake!");
    }

    float GetRandomShake(float magnitude) {
        if (magnitude == 0.0f) {
            return 0.0f;
        }
        // Offset spans -magnitude/2 to +magnitude/2, scaled down linearly as steps run out.
        float shake = (Random.value * magnitude) - (magnitude * 0.5f);
        return shake * (shakeFrames / MaxShakeFrames);
    }
}
