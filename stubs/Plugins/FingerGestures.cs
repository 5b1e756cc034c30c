// Stand-in for the FingerGestures touch plug-in: one finger (index 0) read from the engine's mouse
// state each frame, raised as the static finger down, move, stationary and up events. It runs
// from one kept "FingerGestures" object, made when the first listener subscribes.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public enum SwipeDirection
    {
        Right,
        Left,
        Up,
        Down
    }

    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
    public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerStationaryEventHandler(int fingerIndex, Vector2 fingerPos, float elapsedTime);

    private static FingerGestures instance;
    private static FingerDownEventHandler fingerDown;
    private static FingerUpEventHandler fingerUp;
    private static FingerMoveEventHandler fingerMove;
    private static FingerStationaryEventHandler fingerStationary;

    private bool down;
    private Vector2 lastPos;
    private float downTime;
    private float stillSince;

    public static event FingerDownEventHandler OnFingerDown
    {
        add { Ensure(); fingerDown += value; }
        remove { fingerDown -= value; }
    }

    public static event FingerUpEventHandler OnFingerUp
    {
        add { Ensure(); fingerUp += value; }
        remove { fingerUp -= value; }
    }

    public static event FingerMoveEventHandler OnFingerMove
    {
        add { Ensure(); fingerMove += value; }
        remove { fingerMove -= value; }
    }

    public static event FingerStationaryEventHandler OnFingerStationary
    {
        add { Ensure(); fingerStationary += value; }
        remove { fingerStationary -= value; }
    }

    private static void Ensure()
    {
        if (instance == null)
        {
            fingerDown = null;
            fingerUp = null;
            fingerMove = null;
            fingerStationary = null;
            GameObject go = new GameObject("FingerGestures");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<FingerGestures>();
        }
    }

    void Update()
    {
        Vector2 pos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            down = true;
            lastPos = pos;
            downTime = Time.time;
            stillSince = Time.time;
            if (fingerDown != null)
            {
                fingerDown(0, pos);
            }
        }
        else if (down && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)))
        {
            if (pos != lastPos)
            {
                lastPos = pos;
                stillSince = Time.time;
                if (fingerMove != null)
                {
                    fingerMove(0, pos);
                }
            }
            else if (!Input.GetMouseButtonUp(0) && fingerStationary != null)
            {
                fingerStationary(0, pos, Time.time - stillSince);
            }
        }
        if (down && Input.GetMouseButtonUp(0))
        {
            down = false;
            if (fingerUp != null)
            {
                fingerUp(0, pos, Time.time - downTime);
            }
        }
    }
}
