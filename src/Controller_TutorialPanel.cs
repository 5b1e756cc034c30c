using UnityEngine;

/// <summary>
/// A tutorial or info panel. Once it has been shown for minShowTime, a tap anywhere completes it
/// and NotifyComplete tells whoever showed it; hiding it is the listener's part.
/// </summary>
public class Controller_TutorialPanel : MonoBehaviour
{
    public delegate void CompleteDelegate();
    public event CompleteDelegate NotifyComplete;

    public float minShowTime = 0.5f;

    private float timeShown;

    void OnEnable()
    {
        timeShown = 0f;
    }

    void Update()
    {
        // Unscaled, so a panel shown while the game is slowed or stopped can still be closed.
        timeShown += Time.unscaledDeltaTime;
        if (timeShown >= minShowTime && Input.GetMouseButtonUp(0))
        {
            if (NotifyComplete != null)
            {
                NotifyComplete();
            }
        }
    }
}
