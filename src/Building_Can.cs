/*
 * Declares a Building subtype with no added members or behaviour.
 */
using UnityEngine;

public class Building_Can : Building {

}
