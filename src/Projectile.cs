/*
 * Rigidbody projectile with states reset, stationary and flight. Reset and stationary keep the
 * body kinematic. LaunchProjectile works only from stationary: it enters flight, which makes the
 * body dynamic, then adds mass-scaled force and torque. During flight an optional orientation mode
 * turns the object's up axis toward a direction taken from a static delegate table that all
 * projectiles share and that is built once. Update runs through ActiveUpdate, which is swapped on
 * pause and resume.
 */
using System;
using UnityEngine;
using State = StateMachine.State;

[AddComponentMenu("Brigade/Components/Projectile")]
public class Projectile : StateMachineObject
{
    [Serializable]
    public enum OrientationMode : int
    {
        None = 0,
        Missile,
        /// <summary>
        /// MAX sizes the delegate table and must stay last; a new mode also needs an entry in
        /// setOrientationModeUpdates.
        /// </summary>
        MAX,    // Number of Orientation Modes, 
    }

    /// Projectile Attributes
    public float maxSpeed = 100.0f;
    /// <summary>
    /// Radians per second given to RotateTowards; a negative value skips interpolation and snaps
    /// straight to the desired direction.
    /// </summary>
    public float orientationInterpolationSpeed = 12.5f;
    public OrientationMode orientationMode;
    /// <summary>
    /// When set, the up axis points opposite the desired direction.
    /// </summary>
    public bool flipOrientation = false;

    /// Private Interface
    protected delegate Vector3 DesiredOrientationDelegate(Projectile projectile);
    private delegate void UpdateDelegate();
    private UpdateDelegate ActiveUpdate;
    protected DesiredOrientationDelegate getDesiredOrientation;
    /// <summary>
    /// One static table for every instance, indexed by OrientationMode.
    /// </summary>
    protected static DesiredOrientationDelegate[] desiredOrientations;

    ///////////////////////////////////////////////
    // GameObject Functions
    
    /// Awake is called first.
    protected override void Awake()
    {
        base.Awake();

        // ResetBegin makes the body kinematic and ResetUpdate moves to "stationary" on the next
        // update, so launches fail until then.
        GotoState("reset");

        // The first Awake builds the table; later calls return at once.
        setOrientationModeUpdates();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// Start is called after all other objects are created.
    protected override void Start()
    {
        base.Start();
        // Read once here, so later changes to orientationMode take no effect; None maps to null,
        // which makes FlightUpdate skip orientation.
        getDesiredOrientation = desiredOrientations[(int)orientationMode];
        ActiveUpdate = MainUpdate;
    }

    /// Update is called every frame. If component is deactivated, Update doesn't get called.
    protected override void Update()
    {
        // MainUpdate and PausedUpdate both call base.Update.
        ActiveUpdate();
    }

    //////////////////////////////////////////////
    // States

    protected override void InitStates()
    {
        base.InitStates();
        AddState(new State("reset", null, ResetUpdate, ResetBegin, ResetEnd));
        AddState(new State("stationary", null, StationaryUpdate, StationaryBegin, StationaryEnd));
        AddState(new State("flight", null, FlightUpdate, FlightBegin, FlightEnd));
    }

    protected static void setOrientationModeUpdates()
    {
        if (desiredOrientations != null)
        {
            return;
        }
        desiredOrientations = new DesiredOrientationDelegate[(int)OrientationMode.MAX];
        desiredOrientations[(int)OrientationMode.None] = null;
        desiredOrientations[(int)OrientationMode.Missile] = new DesiredOrientationDelegate(getMissileOrientation);
    }

    /////////////////////////////////////
    // Orientation Modes

    protected static Vector3 getMissileOrientation(Projectile projectile)
    {
        // The Rigidbody velocity flattened to the x-y plane, with z dropped.
        return new Vector3(projectile.GetComponent<Rigidbody>().velocity.x, projectile.GetComponent<Rigidbody>().velocity.y, 0);
    }

    //////////////////////////////////////////////
    // Projectile functions

    public bool LaunchProjectile(Vector3 trajectory, float acceleration, float angularAcceleration)
    {
        // Launch works only from "stationary"; any other state logs a warning and returns false.
        if (!IsInState("stationary"))
        {
            Debug.LogWarning("Projectile:LaunchProjectile: Failure to launch.  Invalid state: " + GetCurrentStateName());
            return false;
        }
        // The state change comes first so FlightBegin clears isKinematic before the force is
        // added.
        if (GotoState("flight"))
        {
            // Add Launch Velocity
            Vector3 vel = trajectory * acceleration * GetComponent<Rigidbody>().mass;
            // Force is trajectory × acceleration × mass: a unit trajectory, acceleration 200 and
            // mass 2 give a force of 400.
            GetComponent<Rigidbody>().AddForce(vel);
            // Add Rotational Velocity
            float torque = angularAcceleration * GetComponent<Rigidbody>().mass;
            // Torque only about z keeps the spin in the 2D plane.
            Vector3 rotVel = new Vector3(0, 0, torque);
            GetComponent<Rigidbody>().AddTorque(rotVel);
            return true;
        }
        else
        {
            Debug.LogWarning("Projectile:LaunchProjectile: Failed to launch.");
        }
        return false;
    }

    public bool IsInFlight()
    {
        return IsInState("flight");
    }

    //////////////////////////////////////////////
    // States

    protected void ResetBegin(State beginState, State endState)
    {
        GetComponent<Rigidbody>().isKinematic = true;
    }

    protected void ResetEnd(State beginState, State endState){}

    protected void ResetUpdate(State currentState)
    {
        GotoState("stationary");
    }
    
    protected void StationaryBegin(State beginState, State endState)
    {
        GetComponent<Rigidbody>().isKinematic = true;
    }
    
    protected void StationaryEnd(State beginState, State endState){}
    
    protected void StationaryUpdate(State currentState){}

    protected void FlightBegin(State beginState, State endState)
    {
        GetComponent<Rigidbody>().isKinematic = false;
    }
    
    protected void FlightEnd(State beginState, State endState){}
    
    protected void FlightUpdate(State currentState)
    {
        if (getDesiredOrientation != null) // Orientation mode set
        {
            Vector3 currentOrientation = transform.up;
            Vector3 desiredOrientation = getDesiredOrientation(this).normalized;
            desiredOrientation = (flipOrientation)? -desiredOrientation : desiredOrientation; // Select a flipping option
            if (orientationInterpolationSpeed >= 0)
            {
                // The up axis turns by at most speed × deltaTime radians per frame: 12.5 at 0.02 s
                // is 0.25 rad.
                desiredOrientation = Vector3.RotateTowards(currentOrientation, desiredOrientation, orientationInterpolationSpeed * Time.deltaTime, 0);
            }

            // The look at command will set the actual orientation to match as close as possible with external rotational forces.
            transform.LookAt(transform.position + new Vector3(0, 0, 1), desiredOrientation);
        }
    }

    public override void OnPause()
    {
        base.OnPause();
        // Pausing swaps the per-frame delegate; OnResume swaps it back.
        ActiveUpdate = PausedUpdate;
    }

    public override void OnResume()
    {
        base.OnResume();
        ActiveUpdate = MainUpdate;
    }

    private void MainUpdate()
    {
        base.Update();
    }

    private void PausedUpdate()
    {
        base.Update();
    }
}
