/*
 * Imp variant with no members of its own; all its behaviour comes from Character_Charger.
 */
using UnityEngine;

using AnimationOrTween;

public class Character_Imp_ala : Character_Charger
{
}
