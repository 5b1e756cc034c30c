using UnityEngine;

public class Controller : StateMachineObject
{
  //The input listener associated with this controllre
  public InputListener inputListener;
	
  //Load the input listener object. It should be in the same object as this controller
  protected override void Awake()
  {
    base.Awake();
    //Make sure theere is an Input Listener
    if (inputListener == null)
    {
      // Only looks on this same GameObject. If none is there, inputListener stays null.
      inputListener = GetComponent<InputListener>();
    }
  }

  //On start register input events
  protected override void Start()
  {
    //Super function
    base.Start();
    // Input is hooked up in Start, after every Awake, so subclasses can rely on Awake-time
    // references.
    RegisterInputEvents();
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    // Unregistering here stops listeners from outliving this controller.
    UnRegisterInputEvents();
  }

  //This is something that can be overriden for different contorls to register various functions
  public virtual void RegisterInputEvents()
  {
  }
  //This is something that can be overriden for different contorls to unregister ALL input events
  public virtual void UnRegisterInputEvents()
  {
  }

  //This coverts screen space coordinates into an ortho coordinate in a vector3, so we can apply to impulses to a character or something
  protected Vector3 ScreenToWorldVector(Vector2 delta)
  {
    //Better equation verified with some great notes
    //https://gamedev.stackexchange.com/questions/67392/convert-screen-coordinates-to-orthographic-world-coordinates-in-both-xy-axes
    float xWorld = delta.x / Camera.main.pixelWidth * (2 * Camera.main.orthographicSize * Camera.main.aspect);
    float yWorld = delta.y / Camera.main.pixelHeight * (2 * Camera.main.orthographicSize);
    return new Vector3(xWorld, yWorld, 0);
  }
  public override void OnPause()
  {
    base.OnPause();
    // Input is cut while paused and hooked up again on resume. Subclasses must allow register and
    // unregister to run many times.
    UnRegisterInputEvents();
  }
  public override void OnResume()
  {
    base.OnResume();
    RegisterInputEvents();
  }
}
