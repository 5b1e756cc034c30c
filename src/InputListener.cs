using UnityEngine;

/// <summary>
/// Hands the finger gestures that begin on this object (on one of its colliders, or anywhere when
/// it has none) to the controllers on the same object. Each handler returns whether it consumed
/// the input. Moves, drags, holds and the release go to the listener where the finger went down;
/// a second finger down while the first is held makes a pinch.
/// </summary>
public class InputListener : MonoBehaviour
{
	public delegate bool FingerDownDelegate(int fingerIndex, Vector2 fingerPos);
	public delegate bool FingerUpDelegate(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate bool FingerMoveDelegate(int fingerIndex, Vector2 fingerPos);
	public delegate bool FingerStationaryDelegate(int fingerIndex, Vector2 fingerPos, float elapsedTime);
	public delegate bool FingerDragBeginDelegate(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
	public delegate bool FingerDragMoveDelegate(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate bool PinchDelegate(Vector2 fingerPos1, Vector2 fingerPos2);
	public delegate bool PinchMoveDelegate(Vector2 fingerPos1, Vector2 fingerPos2, float delta);
	public delegate bool FingerSwipeDelegate(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity);

	public event FingerDownDelegate OnFingerDown;
	public event FingerUpDelegate OnFingerUp;
	public event FingerMoveDelegate OnFingerMove;
	public event FingerMoveDelegate OnFingerMoveBegin;
	public event FingerMoveDelegate OnFingerMoveEnd;
	public event FingerDownDelegate OnFingerStationaryBegin;
	public event FingerStationaryDelegate OnFingerStationary;
	public event FingerStationaryDelegate OnFingerStationaryEnd;
	public event FingerDragBeginDelegate OnFingerDragBegin;
	public event FingerDragMoveDelegate OnFingerDragMove;
	public event FingerDownDelegate OnFingerDragEnd;
	public event PinchDelegate OnPinchBegin;
	public event PinchMoveDelegate OnPinchMove;
	public event PinchDelegate OnPinchEnd;
	public event FingerSwipeDelegate OnFingerSwipe;

	// Screen pixels a finger must travel before a press becomes a drag.
	public float dragThreshold = 5f;
	// A release within this time after a drag counts as a swipe.
	public float swipeMaxDuration = 0.5f;

	private static int consumedFrame = -1;
	private bool pendingDown;
	private int pendingIndex;
	private Vector2 pendingPos;
	private bool tracking;
	private bool moving;
	private bool dragging;
	private bool stationary;
	private Vector2 startPos;
	private Vector2 lastPos;
	private bool pinching;
	private Vector2 secondPos;

	void OnEnable()
	{
		FingerGestures.OnFingerDown += HandleFingerDown;
		FingerGestures.OnFingerMove += HandleFingerMove;
		FingerGestures.OnFingerStationary += HandleFingerStationary;
		FingerGestures.OnFingerUp += HandleFingerUp;
	}

	void OnDisable()
	{
		FingerGestures.OnFingerDown -= HandleFingerDown;
		FingerGestures.OnFingerMove -= HandleFingerMove;
		FingerGestures.OnFingerStationary -= HandleFingerStationary;
		FingerGestures.OnFingerUp -= HandleFingerUp;
		tracking = false;
		pinching = false;
	}

	/// <summary>
	/// Whether a ray from the main camera through the screen position hits one of this object's
	/// own colliders. An object without colliders takes the whole screen.
	/// </summary>
	public bool DoesPositionImpact(Vector2 screenPos)
	{
		Collider[] colliders = GetComponents<Collider>();
		if (colliders.Length == 0)
		{
			return true;
		}
		Camera cam = Camera.main;
		if (cam == null)
		{
			return false;
		}
		Ray ray = cam.ScreenPointToRay(screenPos);
		RaycastHit hit;
		foreach (Collider c in colliders)
		{
			if (c.enabled && c.Raycast(ray, out hit, float.PositiveInfinity))
			{
				return true;
			}
		}
		return false;
	}

	private void HandleFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if (fingerIndex != 0)
		{
			if (tracking && !pinching)
			{
				pinching = true;
				secondPos = fingerPos;
				Raise(OnPinchBegin, d => ((PinchDelegate)d)(lastPos, secondPos));
			}
			return;
		}
		if (!DoesPositionImpact(fingerPos))
		{
			return;
		}
		// A listener that takes the whole screen hears of the finger at the end of the frame, and
		// only when no listener on colliders consumed it.
		if (GetComponents<Collider>().Length == 0)
		{
			pendingDown = true;
			pendingIndex = fingerIndex;
			pendingPos = fingerPos;
			return;
		}
		BeginFinger(fingerIndex, fingerPos);
	}

	void LateUpdate()
	{
		if (pendingDown)
		{
			pendingDown = false;
			if (consumedFrame != Time.frameCount)
			{
				BeginFinger(pendingIndex, pendingPos);
			}
		}
	}

	private void BeginFinger(int fingerIndex, Vector2 fingerPos)
	{
		tracking = true;
		moving = false;
		dragging = false;
		stationary = false;
		startPos = fingerPos;
		lastPos = fingerPos;
		if (Raise(OnFingerDown, d => ((FingerDownDelegate)d)(fingerIndex, fingerPos)))
		{
			consumedFrame = Time.frameCount;
		}
	}

	private void HandleFingerMove(int fingerIndex, Vector2 fingerPos)
	{
		if (fingerIndex != 0)
		{
			if (pinching)
			{
				PinchMove(lastPos, fingerPos);
			}
			return;
		}
		if (!tracking)
		{
			return;
		}
		if (pinching)
		{
			PinchMove(fingerPos, secondPos);
			return;
		}
		if (stationary)
		{
			stationary = false;
			Raise(OnFingerStationaryEnd, d => ((FingerStationaryDelegate)d)(fingerIndex, fingerPos, 0f));
		}
		if (!moving)
		{
			moving = true;
			Raise(OnFingerMoveBegin, d => ((FingerMoveDelegate)d)(fingerIndex, fingerPos));
		}
		Raise(OnFingerMove, d => ((FingerMoveDelegate)d)(fingerIndex, fingerPos));
		if (!dragging && (fingerPos - startPos).magnitude >= dragThreshold)
		{
			dragging = true;
			Raise(OnFingerDragBegin, d => ((FingerDragBeginDelegate)d)(fingerIndex, fingerPos, startPos));
		}
		else if (dragging)
		{
			Vector2 delta = fingerPos - lastPos;
			Raise(OnFingerDragMove, d => ((FingerDragMoveDelegate)d)(fingerIndex, fingerPos, delta));
		}
		lastPos = fingerPos;
	}

	private void HandleFingerStationary(int fingerIndex, Vector2 fingerPos, float elapsed)
	{
		if (!tracking || fingerIndex != 0)
		{
			return;
		}
		if (moving)
		{
			moving = false;
			Raise(OnFingerMoveEnd, d => ((FingerMoveDelegate)d)(fingerIndex, fingerPos));
		}
		if (!stationary)
		{
			stationary = true;
			Raise(OnFingerStationaryBegin, d => ((FingerDownDelegate)d)(fingerIndex, fingerPos));
		}
		Raise(OnFingerStationary, d => ((FingerStationaryDelegate)d)(fingerIndex, fingerPos, elapsed));
	}

	private void HandleFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		if (pinching)
		{
			pinching = false;
			Raise(OnPinchEnd, d => ((PinchDelegate)d)(lastPos, secondPos));
		}
		if (!tracking || fingerIndex != 0)
		{
			return;
		}
		tracking = false;
		if (stationary)
		{
			Raise(OnFingerStationaryEnd, d => ((FingerStationaryDelegate)d)(fingerIndex, fingerPos, timeHeldDown));
		}
		if (moving)
		{
			Raise(OnFingerMoveEnd, d => ((FingerMoveDelegate)d)(fingerIndex, fingerPos));
		}
		if (dragging)
		{
			Raise(OnFingerDragEnd, d => ((FingerDownDelegate)d)(fingerIndex, fingerPos));
			Vector2 move = fingerPos - startPos;
			if (timeHeldDown > 0f && timeHeldDown <= swipeMaxDuration)
			{
				FingerGestures.SwipeDirection direction = Mathf.Abs(move.x) >= Mathf.Abs(move.y)
					? (move.x > 0f ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left)
					: (move.y > 0f ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down);
				float velocity = move.magnitude / timeHeldDown;
				Raise(OnFingerSwipe, d => ((FingerSwipeDelegate)d)(fingerIndex, startPos, direction, velocity));
			}
		}
		Raise(OnFingerUp, d => ((FingerUpDelegate)d)(fingerIndex, fingerPos, timeHeldDown));
	}

	// The pinch's fingers at their new places; delta is how much further apart they are.
	private void PinchMove(Vector2 first, Vector2 second)
	{
		float delta = (second - first).magnitude - (secondPos - lastPos).magnitude;
		lastPos = first;
		secondPos = second;
		Raise(OnPinchMove, d => ((PinchMoveDelegate)d)(first, second, delta));
	}

	// Calls every handler; true when one of them consumed the input.
	private static bool Raise(System.Delegate handlers, System.Func<System.Delegate, bool> call)
	{
		if (handlers == null)
		{
			return false;
		}
		bool consumed = false;
		foreach (System.Delegate d in handlers.GetInvocationList())
		{
			consumed |= call(d);
		}
		return consumed;
	}
}
