/*
 * Character attributes with nothing added, kept as a distinct component type.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Attributes/Character")]
public class Attribute_Infantry : Attribute_Character {
	
}
