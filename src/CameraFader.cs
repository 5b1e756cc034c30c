using UnityEngine;

public class CameraFader : MonoBehaviour {
	public enum FadeState{
		FADING_IN = 0,
		FADING_OUT,
		BLACK,
		IDLE
	}

	public Texture2D FadeTexture;
	public float fadeInTime = 1f;
	public float fadeOutTime = 1f;
	public delegate void OnFadeComplete();
	public event OnFadeComplete NotifyFadeComplete;

	private float alphaFadeValue = 0f;
	private float timeToFade = 1f;
	private FadeState fadeState = FadeState.IDLE;

	void Start(){
	}

    void OnGUI(){
		// OnGUI runs for several events a frame; the fade draws and advances in the repaint pass alone.
		if(fadeState == FadeState.IDLE || Event.current.type != EventType.Repaint)
			return;
		else if(fadeState == FadeState.BLACK){
			DrawFade();
			return;
		}

		// Alpha advances once a frame. Example: a fade time of 1 s at 60 fps adds about 0.017 per
		// frame.
		if(fadeState == FadeState.FADING_IN)
			alphaFadeValue -= Mathf.Clamp01(Time.deltaTime / timeToFade);
		else if(fadeState == FadeState.FADING_OUT)
            alphaFadeValue += Mathf.Clamp01(Time.deltaTime / timeToFade);

        DrawFade();

		// Alpha may pass 0 or 1; the state settles to IDLE at 0 or below and BLACK at 1 or above,
		// so listeners hear once per fade.
		if(alphaFadeValue >= 1f || alphaFadeValue <= 0f){
			fadeState = alphaFadeValue <= 0f ? FadeState.IDLE : FadeState.BLACK;
			if(NotifyFadeComplete != null){
				NotifyFadeComplete.Invoke();
			}
		}
	}

	public void fadeIn(){
		timeToFade = fadeInTime;
		alphaFadeValue = 1f;
		fadeState = FadeState.FADING_IN;
	}

	public void fadeOut(){
		timeToFade = fadeOutTime;
		alphaFadeValue = 0f;
		fadeState = FadeState.FADING_OUT;
	}

	public void DrawFade(){
        // GUI.color tints the texture black at the current alpha.
        GUI.color = new Color(0, 0, 0, alphaFadeValue);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), FadeTexture);
    }
}
