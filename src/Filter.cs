/*
 * Returns the TrackObjects from a list that a stored predicate accepts, calling it with a fixed
 * reference object first and each candidate second.
 */
using System.Collections.Generic;

public class Filter {
	
	public delegate bool PassFunction(TrackObject a, TrackObject b);
	private PassFunction _passFunction;
	private TrackObject _referenceTrackObject;

	// Constructor
	public Filter( TrackObject reference, PassFunction f) {
		_passFunction = f;
		_referenceTrackObject = reference;
	}

	// Check the input list
	public List<TrackObject> checkList(List<TrackObject> trackObjects) {
		
		// Results go into a new list in input order, so an empty input gives an empty list.
		List<TrackObject> passedTrackObjects = new List<TrackObject> ();

		foreach (TrackObject t in trackObjects) {
			
			if (this._passFunction(_referenceTrackObject, t)) {
				passedTrackObjects.Add(t);
			}

		}

		return passedTrackObjects;
	}	
}
