/*
 * City gates whose health rises a little every frame and falls a little on each trigger callback
 * while a fighter stays inside.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Objects/CityGates")]
public class Object_CityGates : MonoBehaviour {

    Attribute_Basic attr_basic;

    protected virtual void Awake ()
    {
        attr_basic = GetComponent<Attribute_Basic>();
	}
    
    protected virtual void OnDestroy()
    {

    }

    protected virtual void Start ()
    {
        
    }
    
    protected virtual void Update ()
    {
		// The gain is applied per frame, not per second, so the regeneration speed depends on the
		// frame rate.
		attr_basic.Health += 0.02f;
    }

    private void OnTriggerStay(Collider other)
    {
        Character_Fighter character_Fighter = other.GetComponent<Character_Fighter>();
        if ( character_Fighter != null )
        {
            attr_basic.Health -= 0.01f;
        }
    }
}
