/*
 * Exposes two finger indexes as read-only properties and ties four handlers to the static
 * FingerGestures events. OnEnable adds the handlers and OnDisable removes them, so the component
 * gets no finger events while disabled.
 */
using UnityEngine;

public class Controller_Fill : MonoBehaviour
{

  /// <summary>
  /// Private setter, so only code inside this class can change the index.
  /// </summary>
  private int fingerIndex_First;
  public int FingerIndex_First
  {
    get { return fingerIndex_First; }
    private set { fingerIndex_First = value; }
  }
  private int fingerIndex_Second;
  public int FingerIndex_Second
  {
    get { return fingerIndex_Second; }
    private set { fingerIndex_Second = value; }
  }

	// Use this for initialization
	void Start ()
  {
	}
	
	// Update is called once per frame
	void Update ()
  {
	}

  //Sign in events
  void OnEnable()
  {
    // Each += here needs a matching -= in OnDisable, or the static events keep calling a disabled
    // component.
    FingerGestures.OnFingerDown += FingerGesture_OnFingerDown;
    FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
    FingerGestures.OnFingerStationary += FingerGesture_OnFingerStationary;
    FingerGestures.OnFingerMove += FingerGesture_OnFingerMove;
  }
  //signoff event listeners
  void OnDisable()
  {
    FingerGestures.OnFingerDown -= FingerGesture_OnFingerDown;
    FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
    FingerGestures.OnFingerStationary -= FingerGesture_OnFingerStationary;
    FingerGestures.OnFingerMove -= FingerGesture_OnFingerMove;
  }

  void FingerGesture_OnFingerDown(int fingerIndex, Vector2 fingerPos)
  { 
  }
  void FingerGesture_OnFingerStationary(int fingerIndex, Vector2 fingerPos, float elapsedTime)
  {
  }
  void FingerGesture_OnFingerMove(int fingerIndex, Vector2 fingerPos)
  {
  }
  void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
  {
  }
}
