using UnityEngine;
using System.Collections.Generic;
using Prime31.GoKitLite;

/// <summary>
/// The end-of-level bonus. After the delay it shows Bonuses[type]: 2 for a win before the hint
/// time, 1 before the skip popup time, 0 for a later win; -1 (no win) shows none.
/// </summary>
public class BonusPanel : MonoBehaviour
{
	public List<GameObject> Bonuses = new List<GameObject>();

	private int bonusType = -1;

	public void BeginAnimation(int type, float delay)
	{
		bonusType = type;
		Invoke("showBonus", delay);
	}

	private void showBonus()
	{
		for (int i = 0; i < Bonuses.Count; i++)
		{
			Bonuses[i].SetActive(i == bonusType);
		}
		if (bonusType >= 0 && bonusType < Bonuses.Count)
		{
			GoKitLite.instance.scaleFrom(Bonuses[bonusType].transform, 0.5f, Vector3.zero, 0, GoKitLiteEasing.Back.EaseOut);
		}
	}
}
