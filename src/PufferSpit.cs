/*
 * Declares an Explosion subtype with no members of its own.
 */
using UnityEngine;

public class PufferSpit : Explosion
{
}
