/*
 * Turns touches into flicks of the balloon loaded in the Contraption on the same GameObject. A
 * finger down on a loaded contraption enters "flick". While in "flick", UpdateTether pulls a base
 * point toward the finger each frame and blends that pull into a smoothed velocity. Finger up
 * calls launch, which either fires the projectile at a clamped speed and shows the trajectory
 * arrow, or enters "retract". In "retract" the base is pulled back to the launch socket until the
 * balloon reaches it. The input handlers and state updates share all this through flickAttributes,
 * and a contraption "pumpFail" state sends this controller to "disabled".
 */
using System;
using UnityEngine;
using State = StateMachine.State;

public class Controller_Contraption : Controller
{

    /// <summary>
    /// When true, every finger down, whether or not a flick starts, looks up the GameObject named
    /// "StagedPump" and calls BalloonTouched on its Controller_AutoFillPump.
    /// </summary>
    public bool touchStopsAutofill = false;
    public FlickAttributes flickAttributes;
    protected Contraption contraption = null;

    protected TrajectoryArrow trajectoryArrow = null;
    /// <summary>
    /// Launch speed is clamped to launch_SpeedMin..launch_SpeedMax, and the arrow strength divides
    /// by their difference, so the two must differ.
    /// </summary>
    public float launch_SpeedMax = 3000;
    public float launch_SpeedMin = 100;
    [Serializable]
    public class FlickAttributes
    {
        internal Vector2 flick_StartPosition; //position where the touch input begins
        internal Vector2 flick_BasePosition; //Position where the balloon base should be depicted while flicking.
        internal Vector2 flick_TetherPosition; //Position where the player is holding, current position
        /// <summary>
        /// Exponentially smoothed tether velocity; it is zeroed on finger down and used as the
        /// launch trajectory when bUseVelocityApproximation is set.
        /// </summary>
        internal Vector2 vel_approx;

        public bool bDragBalloon = false;//Whether or not we should move the entire balloon, or keep the position of the balloon momentarily.

        /// <summary>
        /// Pull speed per unit of distance: a base 0.5 units from the finger with strength 10 moves
        /// toward it at 5 units per second.
        /// </summary>
        public float flick_TetherStrength = 10;
        /// <summary>
        /// Multiplies the trajectory's magnitude into a launch speed before clamping: a magnitude
        /// of 20 times 50 gives 1000, inside the default 100..3000.
        /// </summary>
        public float flick_LaunchStrength = 50;

        public bool bUseVelocityApproximation = true;
        public float vel_pastWeight = .4f; //This is the weight that the previous approximation has on the new one.  new_weight = 1 - vel_pastWeight.
        internal float vel_smallVelocity = .0001f; //this is the boundary from "no movement" to "being moved".

        /// <summary>
        /// Only checked when contraption.retractDistance is 0 or less; a value of 0 or less makes
        /// every release a launch.
        /// </summary>
        public float dragThreshold = -1f; // The distance to drag the finger before releasing gives a projectile instead of a retract.
        /// <summary>
        /// Only checked when contraption.retractDistance is above 0, against the trajectory's
        /// magnitude; a magnitude at or below it retracts.
        /// </summary>
        public float retractVelocityThreshold = 20f; // The signed speed necessary to retract the balloon rather than launch it.  Must be above 0.
    }

    //States

    private class StateData_Idle : StateMachine.StateData
    {
    }

    private class StateData_Flick : StateMachine.StateData
    {
    }

    /// <summary>
    /// Caches the Contraption and the optional TrajectoryArrow among the children, hides the arrow
    /// and starts in "idle".
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        contraption = GetComponent<Contraption>();
        trajectoryArrow = GetComponentInChildren<TrajectoryArrow>();
        if (trajectoryArrow != null)
        {
            trajectoryArrow.gameObject.SetActive(false);
        }

        GotoState("idle");
    }

    protected override void Start()
    {
        base.Start();
        // Lets the contraption's "pumpFail" state switch this controller to "disabled".
        contraption.Register_OnStateBegan(Contraption_StateBegan);
    }

    protected override void InitStates()
    {
        base.InitStates();
        // "idle" and "flick" carry data objects and out-transition checks that always allow
        // leaving; "retract" has callbacks but no data; "disabled" has only a name, so nothing
        // runs while in it.
        AddState(new State("idle", new StateData_Idle(), IdleUpdate, IdleBegin, IdleEnd, null, Idle_IsTransitionOutAllowed));
        AddState(new State("flick", new StateData_Flick(), FlickUpdate, FlickBegin, FlickEnd, null, Flick_IsTransitionOutAllowed));
        AddState(new State("retract", null, RetractUpdate, RetractBegin, RetractEnd));
        AddState(new State("disabled", null));
    }

    public override void RegisterInputEvents()
    {
        base.RegisterInputEvents();
        // Every handler added here is removed in UnRegisterInputEvents; the two lists must stay in
        // step or a handler remains attached.
        inputListener.OnFingerDown += Input_OnFingerDown;
        inputListener.OnFingerUp += Input_OnFingerUp;
        inputListener.OnFingerMove += Input_OnFingerMove;

        inputListener.OnFingerDragBegin += Input_OnFingerDragBegin;
        inputListener.OnFingerDragMove += Input_OnFingerDragMove;
        inputListener.OnFingerDragEnd += Input_OnFingerDragEnd;
    }

    public override void UnRegisterInputEvents()
    {
        base.UnRegisterInputEvents();
        inputListener.OnFingerDown -= Input_OnFingerDown;
        inputListener.OnFingerUp -= Input_OnFingerUp;
        inputListener.OnFingerMove -= Input_OnFingerMove;

        inputListener.OnFingerDragBegin -= Input_OnFingerDragBegin;
        inputListener.OnFingerDragMove -= Input_OnFingerDragMove;
        inputListener.OnFingerDragEnd -= Input_OnFingerDragEnd;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Update()
    {
        base.Update();
    }

    //Tethers the balloon up to few units away
    protected void UpdateTether()
    {

        // The pull grows with distance: an offset of (3,4) has magnitude 5, so with strength 10
        // the velocity is 50 along (0.6,0.8), i.e. (30,40), and the base closes in on the finger
        // more slowly as it nears it. A zero offset normalizes to a zero vector, giving no pull.
        Vector2 start_to_tether = flickAttributes.flick_TetherPosition - flickAttributes.flick_BasePosition;
        float mag = start_to_tether.magnitude;
        start_to_tether.Normalize();
        float vel = mag * flickAttributes.flick_TetherStrength;
        Vector2 vel_vect = start_to_tether * vel;

        // The smoothed velocity is fed with this frame's pull before the base moves by it.
        UpdateVelocityApproximation(vel_vect);

        flickAttributes.flick_BasePosition += vel_vect * Time.deltaTime;

        // The visible balloon follows the base only with bDragBalloon; otherwise the base is
        // tracked without moving the balloon.
        if (flickAttributes.bDragBalloon)
        {
            contraption.UpdateLoadedPosition(flickAttributes.flick_BasePosition);
        }

        // Editor-only debug lines for one frame: white from touch start to base, red from base to
        // finger.
        Debug.DrawLine(flickAttributes.flick_StartPosition,
            flickAttributes.flick_BasePosition, Color.white, 0, false);
        Debug.DrawLine(flickAttributes.flick_BasePosition,
                flickAttributes.flick_TetherPosition, Color.red, 0, false);
    }

    private void UpdateVelocityApproximation(Vector2 vel)
    {
        // Exponential moving average: with vel_pastWeight 0.4, a previous (10,0) and a new (20,0)
        // give 0.6·20 + 0.4·10 = (16,0); a result shorter than vel_smallVelocity snaps to zero.
        flickAttributes.vel_approx = vel * (1 - flickAttributes.vel_pastWeight) + flickAttributes.vel_approx * flickAttributes.vel_pastWeight;
        if (Math.Abs(flickAttributes.vel_approx.magnitude) < flickAttributes.vel_smallVelocity)
        {
            flickAttributes.vel_approx *= 0;
        }

    }


    //Input functions
    public bool Input_OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        // A flick starts only when a balloon is loaded, the contraption allows flicking and the
        // state machine accepts "flick".
        if (contraption.IsLoaded() && contraption.isFlickAllowed())
        {
            if (GotoState("flick"))
            {
                flickAttributes.vel_approx *= 0;                                                //Make sure velocity approx is reset
                // Start, base and tether all begin at the loaded position, so the tether has zero
                // length until the finger moves.
                flickAttributes.flick_StartPosition = contraption.GetLoadedPosition();          //where flickAttributes.touch started
                flickAttributes.flick_BasePosition = contraption.GetLoadedPosition();           //Balloon start point
                flickAttributes.flick_TetherPosition = flickAttributes.flick_StartPosition;     //distance from balloon to touch point

                if (trajectoryArrow != null)
                {
                    // Hides the arrow left from the previous launch.
                    trajectoryArrow.gameObject.SetActive(false);
                }
            }
        }

        if (touchStopsAutofill == true)
        {
            StagedPump pump = GameObject.Find("StagedPump").GetComponent<StagedPump>();
            if (pump != null)
            {
                Controller_AutoFillPump controller = pump.GetComponent<Controller_AutoFillPump>();
                if (controller != null)
                {
                    controller.BalloonTouched();
                }
            }
        }
        return true;
    }

    public bool Input_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        if (IsInState("flick"))
        {
            // The release point, converted from screen to world through the main camera, becomes
            // the final tether position that launch judges.
            flickAttributes.flick_TetherPosition = (Vector2)Camera.main.ScreenToWorldPoint(fingerPos);

            launch();
        }
        return true;
    }


    public void launch()
    {
        if (IsInState("flick"))
        {
            Vector2 tethPos = flickAttributes.flick_TetherPosition;
            // Only the length of this start-to-release vector is used, for the drag-threshold
            // test.
            Vector2 dragVect = flickAttributes.flick_StartPosition - tethPos;

            Vector2 traject = new Vector2(0, 0);
            // The trajectory is either the smoothed velocity or the current base-to-finger offset.
            if (flickAttributes.bUseVelocityApproximation)
            {
                traject = flickAttributes.vel_approx;
            }
            else
            {
                traject = flickAttributes.flick_TetherPosition - flickAttributes.flick_BasePosition;
            }


            bool bShouldFlick;
            // With retractDistance above 0, a smoothed velocity of magnitude 15 against the
            // default threshold 20 retracts. Otherwise, with dragThreshold 1.5, a drag of 1.0
            // retracts and a drag of 2.0 launches.
            if (contraption.retractDistance > 0)
            {
                bShouldFlick = traject.magnitude > flickAttributes.retractVelocityThreshold;
            }
            else
            {
                bShouldFlick = (flickAttributes.dragThreshold <= 0) || (dragVect.magnitude >= flickAttributes.dragThreshold);
            }
            if (bShouldFlick)
            {
                // Speed is taken from the magnitude before normalizing: magnitude 4 × 50 = 200
                // stays 200, while 0.5 × 50 = 25 is raised to the minimum 100.
                float speed = traject.magnitude * flickAttributes.flick_LaunchStrength;
                traject.Normalize();
                speed = Mathf.Clamp(speed, launch_SpeedMin, launch_SpeedMax);
                contraption.LaunchProjectile(traject, speed);

                if (trajectoryArrow != null)
                {
                    trajectoryArrow.gameObject.SetActive(true);
                    // Points the arrow from the touch start along the unit launch direction.
                    trajectoryArrow.LookAt(flickAttributes.flick_StartPosition + traject, flickAttributes.flick_StartPosition);
                    // Maps speed onto 0..1: with the defaults, 200 gives (200 − 100) / 2900 ≈
                    // 0.034.
                    trajectoryArrow.SetStrength((Mathf.Clamp(speed, launch_SpeedMin, launch_SpeedMax) - launch_SpeedMin) / (launch_SpeedMax - launch_SpeedMin));
                }

                GotoState("idle");
            }
            else
            {
                // RetractBegin then aims the tether at the launch socket.
                GotoState("retract");
            }
        }
    }

    public bool Input_OnFingerMove(int fingerIndex, Vector2 fingerPos)
    {
        if (IsInState("flick") || IsInState("drag"))
        {
            // Keeps the tether on the finger while flicking so UpdateTether can chase it.
            flickAttributes.flick_TetherPosition = (Vector2)Camera.main.ScreenToWorldPoint(fingerPos);
        }
        return true;
    }

    /// <summary>
    /// The drag handlers take no action and return true in every state.
    /// </summary>
    public bool Input_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
        if (IsInState("disabled"))
        {
            return true;
        }

        return true;
    }

    public bool Input_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        return true;
    }

    public bool Input_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        return true;
    }

    public void Contraption_StateBegan(State newState, State oldState)
    {
        // A failed pump on the contraption switches this controller off.
        if (newState.Name == "pumpFail")
        {
            GotoState("disabled");
        }
    }

    //IDLE////////////////////
    private StateData_Idle GetData_Idle(State state)
    {
        return (StateData_Idle)state.data;
    }
    protected bool Idle_IsTransitionOutAllowed(State newState)
    {
        return true;
    }

    protected void IdleBegin(State beginState, State endState) { }
    protected void IdleEnd(State beginState, State endState) { }
    protected void IdleUpdate(State currentState) { }
    //////////////////////////

    //FLICK///////////////
    private StateData_Flick GetData_Flick(State state)
    {
        return (StateData_Flick)state.data;
    }
    protected bool Flick_IsTransitionOutAllowed(State newState) { return true; }
    protected void FlickBegin(State beginState, State endState) { }
    protected void FlickEnd(State beginState, State endState) { }
    protected void FlickUpdate(State currentState) { UpdateTether(); }
    ////////////////////////

    //RETRACT

    protected void RetractBegin(State beginState, State endState)
    {
        // The launch socket is an offset from this object's position; retracting pulls the base
        // toward that world point.
        flickAttributes.flick_TetherPosition = (Vector2)(transform.position + (Vector3)contraption.socket_launch);
    }
    protected void RetractEnd(State beginState, State endState) { }
    protected void RetractUpdate(State currentState)
    {
        UpdateTether();
        // Retract ends when no balloon is loaded or the balloon's position equals the tether
        // target exactly.
        if (contraption.Balloon_loaded == null || (Vector2)contraption.Balloon_loaded.transform.position == flickAttributes.flick_TetherPosition)
        {
            GotoState("idle");
        }
    }

    public override void OnPause()
    {
        // The base unhooks input during a pause so touches cannot start or finish a flick, and
        // hooks it back up on resume.
        base.OnPause();
    }
    public override void OnResume()
    {
        base.OnResume();
    }
}
