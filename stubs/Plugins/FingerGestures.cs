// Stand-in for the FingerGestures touch plug-in: two fingers, index 0 read from the engine's mouse
// state and index 1 from its second finger each frame, raised as the static finger down, move,
// stationary and up events. It runs from one kept "FingerGestures" object, made when the first
// listener subscribes.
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

    /// <summary>
    /// This stub follows only two fingers, the mouse and one second finger; the FingerGestures
    /// plug-in reports every touch the device gives, up to its own finger limit.
    /// </summary>
    private readonly bool[] down = new bool[2];
    private readonly Vector2[] lastPos = new Vector2[2];
    private readonly float[] downTime = new float[2];
    private readonly float[] stillSince = new float[2];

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
        Step(0, Input.mousePosition, Input.GetMouseButtonDown(0), Input.GetMouseButton(0), Input.GetMouseButtonUp(0));
        Step(1, Input.finger2, Input.finger2Down, Input.finger2Held || Input.finger2Down, Input.finger2Up);
    }

    private void Step(int finger, Vector2 pos, bool isDown, bool isHeld, bool isUp)
    {
        if (isDown)
        {
            down[finger] = true;
            lastPos[finger] = pos;
            downTime[finger] = Time.time;
            stillSince[finger] = Time.time;
            if (fingerDown != null)
            {
                fingerDown(finger, pos);
            }
        }
        else if (down[finger] && (isHeld || isUp))
        {
            if (pos != lastPos[finger])
            {
                lastPos[finger] = pos;
                stillSince[finger] = Time.time;
                if (fingerMove != null)
                {
                    fingerMove(finger, pos);
                }
            }
            else if (!isUp && fingerStationary != null)
            {
                fingerStationary(finger, pos, Time.time - stillSince[finger]);
            }
        }
        if (down[finger] && isUp)
        {
            down[finger] = false;
            if (fingerUp != null)
            {
                fingerUp(finger, pos, Time.time - downTime[finger]);
            }
        }
    }
}
