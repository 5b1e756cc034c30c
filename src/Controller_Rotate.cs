using UnityEngine;
using System.Collections;

/// <summary>
/// The rotate scenes' part: once the screen has turned, the scene named in
/// GameInfo.TransitionToScene is loaded, and nextTransition is left there for that scene.
/// </summary>
public class Controller_Rotate : MonoBehaviour
{
    public float rotateTime = 1f;
    public string nextTransition = string.Empty;

    IEnumerator Start()
    {
        // A game can end with the time stopped.
        Time.timeScale = 1f;
        yield return new WaitForSeconds(rotateTime);
        GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
        string scene = gameInfo.TransitionToScene;
        gameInfo.TransitionToScene = nextTransition;
        Application.LoadLevel(scene);
    }
}
