using UnityEngine;

/// <summary>
/// The gates the enemies attack in a defense level: a building whose destruction loses the level.
/// </summary>
[AddComponentMenu("Brigade/Objects/CastleGates")]
public class CastleGates : Building
{
}
