using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuMusicManager : MonoBehaviour {
    
    private SoundManager_BB         soundManager;
    
    
    
    protected void Start() {
        StartCoroutine( PostStartInit() );
    }
    
    
    
    /// <summary>
    /// Waits one frame so every other Start has run before the sound manager (the "SoundManager_BB"
    /// object under StaticGlobals) is looked up; if it is absent, no music starts.
    /// </summary>
    private IEnumerator PostStartInit() {
        yield return null;
        
        GameObject soundManagerObject = GameObject.Find( "SoundManager_BB" );
        if( soundManagerObject != null ) {
            soundManager = soundManagerObject.GetComponent<SoundManager_BB>();
        }
        
        if( soundManager != null ) {
            soundManager.StartMenuMusic();
        }
    }
}
