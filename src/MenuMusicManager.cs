using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuMusicManager : MonoBehaviour {
    
    private SoundManager_BB         soundManager;
    
    
    
    protected void Start() {
        StartCoroutine( PostStartInit() );
    }
    
    
    
    /// <summary>
    /// Waits one frame so every other Start has run before StaticGlobals is looked up; if it or its
    /// sound manager is absent, no music starts.
    /// </summary>
    private IEnumerator PostStartInit() {
        yield return null;
        
        GameObject staticGlobals = GameObject.Find( "StaticGlobals" );
        if( staticGlobals != null ) {
            soundManager = staticGlobals.GetComponent<SoundManager_BB>();
        }
        
        if( soundManager != null ) {
            soundManager.StartMenuMusic();
        }
    }
}
