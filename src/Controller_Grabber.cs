using UnityEngine; 

/// <summary>
/// Moves a balloon by touch. A press on an attached balloon fills it, dragging tethers it to the
/// finger, and letting go throws it.
/// </summary>
public class Controller_Grabber : MonoBehaviour
{
  //The states of this grabber controller
  public enum GrabberState {

    Idle, //no one is holding it, nor is it moving anywhere, sitting still, OEO?
    Fill, //someone is holding the object, but they might release without dragging
    /// <summary>
    /// In Free, FixedUpdate leaves the rigidbody alone so physics carries the launched balloon.
    /// </summary>
    Free, //momentum is not determined by finger
    Tether, //we are dragging ourself around
    /// <summary>
    /// Release is never entered in this file.
    /// </summary>
    Release //we just released, maybe? I'll think about it
  }
  //Track the state
  private GrabberState grabberState;
  //Set the state
  private bool GotoState(GrabberState newState)
  {
    // Every transition is accepted; there is no guard.
    grabberState = newState;
    return true;
  }
  //should I tell the balloon to do something we just care if its free or attached, so this has no effect on the balloon
  public bool IsInState(GrabberState desiredState)
  {
    return desiredState == grabberState;
  }


  //This is a super important variable. If we have already registered a finger over the object,
  //we will set this "fingerindextether" variable to that finger index. If the finger index
  //does not match the tethered one to the ballon, it should be ignored
  private int fingerIndex_Tether;
  /// <summary>
  /// Other finger handlers ignore any finger that does not match this one.
  /// </summary>
  public int FingerIndex_Tether
  {
    get { return fingerIndex_Tether; }
    private set { fingerIndex_Tether = value; }
  }
  //we need two variables to make a precise decision about sending fingers to different objects
  //down vs hold, down must be a single tap, holds cancel a down event
  private Vector2 initialTouchPos;
  //yeah take the delta between the object and the initial touch, we need to track that delta as we drag
  //things around so it does not juke to the finger
  private Vector3 initialTouchDelta;

  //The layer this balloon is in, need to get this in the inspector, or else a new one is created
  //this balloon also needs to be prefabed into that layer, obvis
  public BBLayer layer;
  public Balloon balloon;
  //This is where we always return to no matter what the heck, saving this position because
  //it there is external pressire on the object (another balloon) we would otherwise not know
  //the balloons default layout location 
  public Vector3 initialPosition;
  //We track our moving UI based off where the damn thang actualyl is 
  private Vector3 desiredPosition;
  //Pointer to the bambera so we can see our hot mess
  public Controller_CameraTarget targetCamera;

  /// <summary>
  /// tetherStrength turns distance into speed, capped by maxSpeed. launchStrength turns the pull
  /// distance into launch speed on release. releasePower is not read here.
  /// </summary>
  public float tetherStrength = 10;
  public float releasePower = 2;
  public float launchStrength = 100;
  public float maxSpeed = 300;

  // Use this for initialization
  void Awake()
  { 
    //If we did not set its layer, say that it looks like misery and grab the parent one
    if(layer == null)
    {
      // Walks up the hierarchy, starting with this object, to the nearest BBLayer.
      Transform tmpTransform = transform;
      //We keep going, until we find an ancestory with a layer, hopefully
      while(tmpTransform &&tmpTransform.GetComponent<BBLayer>() == null)
      {
        tmpTransform = tmpTransform.parent;
      }
      //WE DID ITTTTTTTT, WE FOUND IT, say everything is ok
      if (tmpTransform && tmpTransform.GetComponent<BBLayer>() !=  null)
      {
        //oh my god, now its official
        layer = tmpTransform.GetComponent<BBLayer>();
        Debug.Log("!! - Found parent layer: " + layer + " You should set this explicitly to improve load times.");
      }
    }
    //We hooobiously need to control a balloon, save that for later
    balloon = GetComponent<Balloon>();
    if (balloon == null)
    {
      Debug.Log("!! - Controller_Grabber: Unable to find Balloon component. - !!");
    }
    GotoState(GrabberState.Idle);
    // targetCamera must be set in the inspector; if it is null this line throws.
    targetCamera.TrackObject(gameObject);
    targetCamera.GotoState(Controller_CameraTarget.CameraTargetState.Intro);
	}

  void Start()
  {
    //like all resettible objects, we want to invoke this behaviour when the ballon pops
    balloon.Register_OnStateBegan(OnStateBegan_Balloon);
    // Read in Start, not Awake, so the position set up during load is the one used for resets.
    initialPosition = transform.position;
    desiredPosition = transform.position;
  }
	
  void FixedUpdate()
  {

    switch (grabberState)
    {
      case GrabberState.Free:
        //we are free, let the object fly, we are not responsible for user input or anything
        break;
      default:
        // A spring with a speed cap. For example, 2 units away with tetherStrength 10 gives speed
        // 20, capped at maxSpeed 300. At zero distance the vector is zero, so the balloon stops.
        Vector3 diff = desiredPosition - transform.position;
        float distance = diff.magnitude;
        diff.Normalize();
        float speed = distance*tetherStrength;
        speed = Mathf.Clamp(speed, 0, maxSpeed);
        Vector3 velocity = diff * speed;
        // Setting velocity on a kinematic rigidbody has no effect, so that case is skipped.
        if (!GetComponent<Rigidbody>().isKinematic)
        {
          GetComponent<Rigidbody>().velocity = velocity;
        }
        break;
    }
  }

  //The balloon has popped, reset us
  public void OnStateBegan_Balloon(StateMachine.State newState, StateMachine.State oldState)
  {
    // On reset, the tether pulls the balloon back to where it started and the camera resets too.
    if (newState.Name == "reset")
    {
      GotoState(GrabberState.Idle);
      desiredPosition = initialPosition;
      targetCamera.GotoState(Controller_CameraTarget.CameraTargetState.Reset);
    }
  }

  //Sign in events
  void OnEnable()
  {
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
    //First off, didwe ever click on this guy? Send a ray from the finger and see what it is hitting
    Ray ray = layer.ScreenToRay(fingerPos);
    RaycastHit hit;
    // Hits only this collider, so other balloons can't grab the touch. The large distance makes
    // the ray length no real limit.
    bool rayHit = GetComponent<Collider>().Raycast(ray, out hit, 100000000);
    //Awesome! We clicked on this joker, set up the controller, know who we are attached to, and where we 
    //need to be ready to go, plus we should telegraph this to the object
    if (rayHit && balloon.IsGrabbable())
    {
      initialTouchPos = fingerPos;
      //Ok now lets get a better idea where the initial touch pos is
      Vector3 initialWorldTouchPos = layer.ScreenToWorld(fingerPos);
      //this is key, we need to know the difference between our object and the ukimate touch pos
      //to calc any device delta later.
      initialTouchDelta = transform.position - initialWorldTouchPos;
      FingerIndex_Tether = fingerIndex;
      //We really want the desired pos by default to be buffered by some amount
      desiredPosition = initialTouchDelta + initialWorldTouchPos;

      //Set switches
      if(balloon.IsInState("attached"))
      {
        GotoState(GrabberState.Fill);
        balloon.GotoState("fill");

      } else
      {
        GotoState(GrabberState.Tether);
      }

      targetCamera.FocusThenStop();
    }
  }
  //When we drag for too long we become the tether action and need to cancel any fill action
  void FingerGesture_OnFingerStationary(int fingerIndex, Vector2 fingerPos, float elapsedTime)
  {
    //!! all fingers get sent so we need to tether what we saw on touch down
    if (fingerIndex != FingerIndex_Tether)
    {
      return;
    }
    if (IsInState(GrabberState.Tether))
    {
      desiredPosition = initialTouchDelta  + layer.ScreenToWorld(fingerPos);
    }
  }
  void FingerGesture_OnFingerMove(int fingerIndex, Vector2 fingerPos)
  {
    //!! all fingers get sent so we need to tether what we saw on touch down
    if (fingerIndex != FingerIndex_Tether)
    {
      return;
    }
    if(IsInState(GrabberState.Fill))
    {
      //Have we travelled far enough to stop filling and start dragging
      if((fingerPos - initialTouchPos).magnitude > 15 && balloon.GotoState("free"))
      {
        GotoState(GrabberState.Tether);
      }
    }
    if (IsInState(GrabberState.Tether))
    {
      desiredPosition = initialTouchDelta + layer.ScreenToWorld(fingerPos);
    }
  }
  void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
  { 
    // Only the finger that holds the balloon ends a fill.
    if (IsInState(GrabberState.Fill)&&fingerIndex == FingerIndex_Tether)
    {
      GotoState(GrabberState.Idle);
      balloon.GotoState("attached");
    }
    if (IsInState(GrabberState.Tether)&&fingerIndex == FingerIndex_Tether) {
      GotoState(GrabberState.Free);
      // The throw strength grows with how far the balloon lags behind the finger. For example, a
      // lag of 0.5 with launchStrength 100 gives speed 50.
      Vector3 forceVec = (desiredPosition - transform.position);
      float dist = forceVec.magnitude;
      forceVec.Normalize();
      float velocity_mag = dist*launchStrength;
      balloon.GetComponent<Projectile>().LaunchProjectile(forceVec, velocity_mag, 0);
      targetCamera.TrackFar();
    }
  }
}
