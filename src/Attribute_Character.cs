/*
 * Extends the basic health and water attributes with a team, a size class, a range value and a
 * lane number, all stored as plain values.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Attributes/Character")]
public class Attribute_Character : Attribute_Basic {
	public enum Team { Liquonian, Combustible, Plantoid, Neutral };
	
	public enum Size { Small, Medium, Large, Extra_Large };

	public Team	team = Team.Liquonian;
	public Size	size;
	public float	range;
	
	private int lane;
	
	public int Lane {
		get { return lane; }
		set { lane = value; }
	}
	
}
