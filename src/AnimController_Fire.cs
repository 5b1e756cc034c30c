/*
 * Mirrors every base animation on a "VFXSprite" child overlay and changes that overlay as health
 * drops. Play forwards to the base, then plays the prefixed clip on the overlay if such a clip
 * exists. The health handler chooses the prefix from the health ratio and can replay the current
 * clip under it, or hide the overlay. Pause and resume are passed on to the overlay.
 */
using UnityEngine;

public class AnimController_Fire : AnimController {
    
    tk2dAnimatedSprite  fireSprite;
    /// <summary>
    /// Prepended to every overlay clip name: empty above 75% health, "smoke_" above 25%.
    /// </summary>
    string              animPrefix = string.Empty;
    /// <summary>
    /// The unprefixed name from the last Play, kept so a prefix change can replay the same clip.
    /// </summary>
    string              currentAnim = null;
    
    
    
    // -----
    // Start
    protected override void Start () {
        base.Start();
        Attribute_Character attr_char = GetComponent<Attribute_Character>();
        attr_char.NotifyHealthUpdate += new Attribute_Basic.HealthUpdateDelegate( handleHealthChanged );
        
        
        Transform vfxTran = transform.Find( "VFXSprite" );
        // Null when the child is missing. Every later use checks for that.
        fireSprite = vfxTran==null ? null : vfxTran.GetComponent<tk2dAnimatedSprite>();
    }



    // ----
    // Play
    public override void Play( string animName, AnimCompleteDelegate completionDelegate = null ) {
        base.Play( animName, completionDelegate );
        
        // A result of -1 means no such clip exists, and the overlay keeps whatever it was playing.
        if( fireSprite != null && fireSprite.GetClipIdByName( animPrefix+animName ) != -1 ) {
            fireSprite.Play( animPrefix+animName );
        }
        
        currentAnim = animName;
    }
    
    
    
    // --------------------
    // handleHealthChanged
    protected virtual void handleHealthChanged( Attribute_Basic sender, float health, float healthDelta ) {
        // Example with health_max 100. Health 60 gives ratio 0.6, so "smoke_" plus the current
        // clip restarts at the overlay's current clip time. Health 80 only clears the prefix for
        // later Play calls. Health 20 disables the overlay renderer.
        float healthRatio = health/sender.health_max;
        if( healthRatio > .75f ) {
            animPrefix = string.Empty;
        }
        else if( healthRatio > .25f ) {
            animPrefix = "smoke_";
            if( fireSprite != null && fireSprite.GetClipIdByName( animPrefix+currentAnim ) != -1 ) {
                fireSprite.Play( animPrefix+currentAnim, fireSprite.ClipTimeSeconds );
            }
        }
        else if( fireSprite != null ) {
            // At 0.25 or below the overlay is hidden rather than swapped.
            fireSprite.GetComponent<Renderer>().enabled = false;
        }
    }
    
    
    
    // -------
    // OnPause
    public override void OnPause () {
        base.OnPause();
        if( fireSprite != null ) fireSprite.Pause();
    }
    
    
    
    // --------
    // OnResume
    public override void OnResume () {
        base.OnResume();
        if( fireSprite != null ) fireSprite.Resume();
    }
}
