using UnityEngine;

/// <summary>
/// Marks the spot where the waiter stands to act on a station, seat, dish or the sink.
/// </summary>
public class Waypoint : MonoBehaviour
{
}
