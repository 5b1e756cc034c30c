/*
 * Holds per-level tuning read by GameController: duration sets the timer, availableSeats lists
 * seat names as numbers, concurrentCustomers caps live customers, and numAvailableEmotions bounds
 * customer emotions and open stations.
 */
using UnityEngine;

/// <summary>
/// Class that controls the duration of the Level.
/// </summary>
public class Level : MonoBehaviour 
{
		[System.Serializable]
		public class EmotionIntensityProbability
		{
				public int intensity;
				public int chance;
		}

		[System.Serializable]
		public class PointValues
		{
				public float initial = 25f;
				public float customerAddressedBonus = 5f;
				public float orderedFoodDeliveredBonus = 5f;
				public float wrongDishBonus = -10f;
				public float okDishBonus = 2.5f;
				public float goodDishBonus = 5f;
				public float greatDishBonus = 10f;
		}

		public float duration;
		public int[] availableSeats;
		public int concurrentCustomers;
		public float averageTimeForNewCustomer;
		public float timeUntilCustomerLeavesBar;
		public int businessCustomerProbability;
		public int numAvailableEmotions;

		public PointValues pointValues;
		
		/// <summary>
		/// Read in order against a random draw in [0,100); each entry passed lowers intensity by 10
		/// from 100, so a draw of 50 with entries 30, 70 yields 90.
		/// </summary>
		public float[] emotionIntensityProbabilities = 
				new float[6];

		public float dispenseTime;
		public float anyMoodDispenseTime;
		public int anyMoodUses;
		public int eatTime;
		public int anyMoodEatTime;
		
		public int targetCustomers;
}
