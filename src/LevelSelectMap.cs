/*
 * Empty marker component whose positions LevelSelectMapManager uses as camera pan targets.
 */
using UnityEngine;

public class LevelSelectMap : MonoBehaviour {
}
