/*
 * Shuffles an IList in place, swapping each slot from the end with a random slot at or before it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Utility {
	public static void RandomizeArray(IList list) {
		for (var i = list.Count - 1; i > 0; --i)
		{
			int r = Random.Range(0, i + 1);
  			var tmp = list[i]; 
			list[i] = list[r]; 
			list[r] = tmp;
		}
	}
}
