/*
 * Character attributes plus a choice of weapon, stored as a plain enum field.
 */
using UnityEngine;

public class Attribute_Tower : Attribute_Character {
	public enum Weapon { Rifle, MachineGun, Grenade, None };
	
	public Weapon weapon;
}
