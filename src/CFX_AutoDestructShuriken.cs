/*
 * Polls the particle system every half second, children included, and once nothing in it is alive
 * either deactivates or destroys the whole GameObject.
 */
using UnityEngine;
using System.Collections;

//Auto-Destruct script specific to Shuriken particle system
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;
	
	void OnEnable()
    {
        // Starting from OnEnable restarts the poll each time a deactivated object is enabled
        // again.
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive () 
    {
        while(true)
        {
            yield return new WaitForSeconds(0.5f);
            if(!GetComponent<ParticleSystem>().IsAlive(true))
            {
                if(OnlyDeactivate)
                {
                    this.gameObject.SetActive(false);
                }
                else
                    GameObject.Destroy(this.gameObject);
                break;
            }
        }
    }
}
