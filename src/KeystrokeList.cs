/*
 * Records keystrokes as hashtables holding "keystroke" and "time" entries and returns a shallow
 * copy of that list for JSON output.
 */
using System.Collections;

[UnityEngine.AddComponentMenu ("Studio/Logging/KeystrokeList")]
public class KeystrokeList
{
	protected ArrayList list = new ArrayList();

	public void Clear()
	{
		list.Clear();
	}

	public void AddKeystroke(string keystroke, float time)
	{
		Hashtable hash = new Hashtable();
		hash.Add( "keystroke", keystroke );
		hash.Add( "time", time );
		
		list.Add( hash );
	}
	
	public ArrayList GetJSONRepresentation()
	{
		return new ArrayList(list);
	}
}
