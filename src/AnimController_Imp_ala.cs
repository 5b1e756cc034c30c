/*
 * Maps AnimType values to clip names from one of two tables, chosen by IsDamaged, then plays them
 * through the base string Play. Each table index matches the enum ordinal: ANIM_DRIVE is 1, giving
 * "drive_pristine" or "drive_damaged". Only drive and hit react differ between the tables.
 */
using UnityEngine;
using System.Collections;

public class AnimController_Imp_ala : AnimController
{
    public enum     AnimType { ANIM_SPAWN, ANIM_DRIVE, ANIM_EXPLODE, ANIM_HIT_REACT, ANIM_IDLE, ANIM_DESTROYED };
    private static ArrayList pristineAnimations = new ArrayList( new string[] { "spawn", "drive_pristine", "explode", "hitreact_light_pristine", "idle_pristine", "destroyed" } );
    private static ArrayList damagedAnimations = new ArrayList( new string[] { "spawn", "drive_damaged", "explode", "hitreact_light_damaged", "idle_pristine", "destroyed" } );
    
    /// <summary>
    /// Read on each Play call. Setting it does not change a clip that is already playing.
    /// </summary>
    private bool    isDamaged;
    
    
    public bool IsDamaged {
        get { return isDamaged; }
        set { this.isDamaged = value; }
    }
    
    
    
    protected override void Awake()
    {
        base.Awake();
    }



    // -----
    // Start
    protected override void Start () {
        base.Start();
    }



    // ------
    // Update
    protected override void Update () {
        base.Update();
    }
    
    
    
    // ----
    // Play
    public void Play( AnimType toPlay, AnimCompleteDelegate completionDelegate ) {
        if( isDamaged ) {
            // The enum is cast to int to index the table, so the enum and both lists must stay in
            // the same order.
            Play( (string)damagedAnimations[(int)toPlay], completionDelegate );
        }
        else {
            Play( (string)pristineAnimations[(int)toPlay], completionDelegate );
        }
    }
}
