using UnityEngine;
using System.Collections;

//This script fixes a bug when a Shuriken system freezes up after enabling and disabling GameObject really fast (in 1-2 frames) few times in a row
public class CFX_ShurikenThreadFix : MonoBehaviour
{
    private ParticleSystem[] systems;
	
	void Awake()
    {
        // Includes any system on this object itself, not only children.
        systems = GetComponentsInChildren<ParticleSystem>();
        foreach(var ps in systems)
            ps.enableEmission = false;
        StartCoroutine("WaitFrame");
    }

    IEnumerator WaitFrame()
    {
        // One frame later, emission resumes and each system restarts along with its children.
        yield return null;
        foreach(var ps in systems)
        {
            ps.enableEmission = true;
            ps.Play(true);
        }
    }
}
