using UnityEngine;
using System.Collections.Generic;



// This script lets the author load in a GameObject with these besides a contraption as well.

public class ContraptionLoadout : MonoBehaviour 
{
	/// <summary>
	/// author can put normal balloons to load
	/// </summary>
	public Balloon balloon_template;

	/// <summary>
	/// author can put a special balloon to load
	/// </summary>
	public Balloon special_balloon_template;

	/// <summary>
	/// Normal balloons to spawn in order; an empty list falls back to balloon_template.
	/// </summary>
	public List<Balloon> balloons = new List<Balloon>();
}
