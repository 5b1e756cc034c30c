/*
 * Serves as the base for minigames shown over a FrozenBlocker. StartMinigameTransition hides the
 * children, runs a colour tween and calls Begin; Complete fades out, deactivates the object and
 * unfreezes the stored blocker.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31.GoKitLite;

public class MinigameController : MonoBehaviour {
	
	protected FrozenBlocker associatedBlocker;
	public Image FadeImage;

	public virtual void StartMinigameTransition(FrozenBlocker blocker) {
		associatedBlocker = blocker;
		gameObject.SetActive(true);
		foreach(Transform child in transform) {
			child.gameObject.SetActive(false);
		}
		FadeImage.gameObject.SetActive(true);
		FadeImage.color = new Color(1,1,1,0);

		// When the 0.75 s root tween ends, Begin runs alongside a 0.25 s FadeImage tween that then
		// hides the FadeImage.
		Prime31.GoKitLite.GoKitLite.instance.colorFromImage(transform, .75f, new Color(1,1,1,0), 0, GoKitLiteEasing.Cubic.EaseOut).setCompletionHandler( t => {
			Prime31.GoKitLite.GoKitLite.instance.colorFromImage(FadeImage.transform, .25f, Color.white, 0, null).setCompletionHandler( s => {
				s.gameObject.SetActive(false);
			});
			Begin();
		});
	}

	public virtual void Begin() {

		foreach(Transform child in transform) {
			// The FadeImage is left to its own tween, which deactivates it.
			if(child.gameObject != FadeImage.gameObject)
				child.gameObject.SetActive(true);
		}
	}

	public virtual void Complete() {

		FadeImage.gameObject.SetActive(true); 
		Prime31.GoKitLite.GoKitLite.instance.colorToImage(FadeImage.transform, .25f, Color.white, 0, null).setCompletionHandler(t => {
			foreach(Transform child in transform) {
				child.gameObject.SetActive(false);
			}	
		});
		// The 0.28 s delay starts this tween after the 0.25 s FadeImage tween. Complete needs
		// StartMinigameTransition to have set associatedBlocker first.
		Prime31.GoKitLite.GoKitLite.instance.colorToImage(transform, .25f, new Color(1,1,1,0), 0.28f, null).setCompletionHandler(t => {
			gameObject.SetActive(false);
			unlockTile();
		});

	}

	private void unlockTile() {
		associatedBlocker.Unfreeze();
	}
}
