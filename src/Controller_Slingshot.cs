using UnityEngine; 

/// <summary>
/// Pull back the projectile within maxPull of its rest point, then let go to fire it toward that
/// rest point.
/// </summary>
public class Controller_Slingshot : MonoBehaviour
{
  public Projectile projectile;

  public float initialSpeed = 2000;
  public float maxPull = 125;
  public BBLayer layer;

  public enum SlingshotState
  {
    SLINGSHOT_STATE_Idle,
    SLINGSHOT_STATE_Pull,
    SLINGSHOT_STATE_Release,
    SLINGSHOT_STATE_Reset,
  }

  private SlingshotState slingshotState;

  private Vector3 desiredPosition;
  private double desiredRotation;
  private Vector3 initialPosition;

  private bool GotoState(SlingshotState newState)
  {
    switch (newState)
    {
      case SlingshotState.SLINGSHOT_STATE_Pull:
        // A pull can only start from Idle, so a second finger can't restart a pull already going.
        if (slingshotState != SlingshotState.SLINGSHOT_STATE_Idle)
        {
          return false;
        }
        break;
      default:
        break;
    }
    slingshotState = newState;
    switch (slingshotState)
    {
      case SlingshotState.SLINGSHOT_STATE_Release:
        // Firing happens on the transition itself, not in Update, so each release fires once.
        FireProjectile();
        break;
      case SlingshotState.SLINGSHOT_STATE_Reset:
        projectile.transform.position = initialPosition;
        // Reset puts the projectile back at its rest point and goes straight on to Idle.
        GotoState(SlingshotState.SLINGSHOT_STATE_Idle);
        break;
      default:
        break;
    }
    return true;
  }

  public bool IsInState(SlingshotState desiredState)
  {
    return desiredState == slingshotState;
  }

  //Sign in events
  void OnEnable()
  {
    FingerGestures.OnFingerDown += FingerGesture_OnFingerDown;
    FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
    // projectile must be set before this object is enabled, or this line throws.
    FingerGestures.OnFingerMove += FingerGesture_OnFingerMove;    projectile.Register_OnStateBegan(Projectile_Notify_StateBegan);
  }
  //signoff event listeners
  void OnDisable()
  {
    FingerGestures.OnFingerDown -= FingerGesture_OnFingerDown;
    FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
    FingerGestures.OnFingerMove -= FingerGesture_OnFingerMove;
    projectile.Unregister_OnStateBegan(Projectile_Notify_StateBegan);

  }
  void Start()
  {
    if (layer == null)
    {
      Transform tmpTransform = transform;
      //We keep going, until we find an ancestory with a layer, hopefully
      while (tmpTransform && tmpTransform.GetComponent<BBLayer>() == null)
      {
        tmpTransform = tmpTransform.parent;
      }
      //WE DID ITTTTTTTT, WE FOUND IT, say everything is ok
      if (tmpTransform && tmpTransform.GetComponent<BBLayer>() != null)
      {
        //oh my god, now its official
        layer = tmpTransform.GetComponent<BBLayer>();
        Debug.Log("!! - Found parent layer: " + layer + " You should set this explicity to improve load times.");
      }
    }
      // The rest point is read in Start. Pull clamping and the fire direction are both measured
      // from it.
      initialPosition = transform.position;
    GotoState(SlingshotState.SLINGSHOT_STATE_Idle);
    
	}
	
	// Update is called once per frame
	void Update ()
  {
    //Behaviours for specificstates
    StateUpdate();
    //Take state variables and set them to work
    Vector3 transformRotation = new Vector3(0, 0, (float)desiredRotation);
    // The rotation is set each frame from desiredRotation, and only about z.
    transform.eulerAngles = transformRotation;
  }

  //Each state has its own update function
  private void StateUpdate()
  {
    switch(slingshotState)
    {
      case SlingshotState.SLINGSHOT_STATE_Pull:
        transform.position = desiredPosition;
        break;
      case SlingshotState.SLINGSHOT_STATE_Release:
        //Make sure the projectile is usually looking the way its going
        desiredRotation = BBLayer.GetRotationFromDirection(projectile.GetComponent<Rigidbody>().velocity);
        break;
      default:
        break;
    }
  }

  //This will be called when we launch a projectile
  public void Projectile_Notify_StateBegan(StateMachine.State newState, StateMachine.State oldState)
  {
    //Lets reload
    if(newState.Name == "reset")
    {
      GotoState(SlingshotState.SLINGSHOT_STATE_Reset);
    }
  }

  /// <summary>
  /// Clamps the pull to maxPull. For example, with maxPull 125 a drag of 200 units lands 125 units
  /// out along the same line.
  /// </summary>
  protected Vector3 tetherPosition(Vector3 untethered)
  {
    //Take the delta
    Vector3 tetheredPosition = untethered - initialPosition;
    //Pin it at max power
    tetheredPosition = Vector3.ClampMagnitude(tetheredPosition, maxPull);
    //Return it
    return initialPosition + tetheredPosition;
  }

  void FingerGesture_OnFingerDown(int fingerIndex, Vector2 fingerPos)
  {
    //Only try this if we aren't doing it already
    if(IsInState(SlingshotState.SLINGSHOT_STATE_Idle))
    {
      //OKIEDOKE JOKIEDOKIE, HERE WE GO BABANABASLING SHOT
      Vector3 fingerWorldPos = layer.ScreenToWorld(fingerPos);
      //Tether the position based off of its current z position/distance to cam, on the initial position
      desiredPosition = tetherPosition(new Vector3(fingerWorldPos.x, fingerWorldPos.y, transform.position.z));
      //We can feed this later to the object
      desiredRotation = transform.eulerAngles.z;
      //Start puling
      GotoState(SlingshotState.SLINGSHOT_STATE_Pull);
    }
  }
  void FingerGesture_OnFingerMove(int fingerIndex, Vector2 fingerPos)
  {
    //How convienent they said they are puling
    if (IsInState(SlingshotState.SLINGSHOT_STATE_Pull))
    {
      //Get position
      Vector3 fingerWorldPos = layer.ScreenToWorld(fingerPos);
      desiredPosition = tetherPosition(new Vector3(fingerWorldPos.x, fingerWorldPos.y, transform.position.z));
      //Ok now to find the angle, that is fun? not really is it just my job
      Vector3 vectorRotation = desiredPosition - initialPosition;
      desiredRotation = BBLayer.GetRotationFromDirection(vectorRotation);
    }
  }

  //When we have let go of a sling shot, well hold onto that, oh no we need to fire that sling shot
  void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
  {
    if (IsInState(SlingshotState.SLINGSHOT_STATE_Pull))
    {
      GotoState(SlingshotState.SLINGSHOT_STATE_Release);
    }
  }
//Its a lot to put on us
  void FireProjectile()
  {
    Vector3 directionVector = initialPosition - transform.position;
    //Just keep in mind that desiredPosition is not corrected by z value, so its a linear translation in x/y. which excludes
    //constant, foreseebale potential energy change (in car games the track goes up and down, so one might expect variable 
    //adjustment of potential energy).
    float magnitude = System.Math.Max(directionVector.magnitude / maxPull, .5f) * initialSpeed;
    projectile.LaunchProjectile(directionVector.normalized, magnitude, magnitude);
  }
}
