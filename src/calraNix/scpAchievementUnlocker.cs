using UnityEngine;
using System;

namespace calraNix
{
	/// <summary>
	/// Configuration of score based achievements
	/// </summary>
	public class scpAchievementUnlocker : MonoBehaviour
	{
		/// <summary>
		/// Configuration for unlocking achievements based on attained score
		/// </summary>
		[System.Serializable]
		public struct X_ScoreAchievement
		{
			public string szAchievementName; // achievement to unlock
			public int iScoreToUnlock; // score required to unlock specified achievement
		}

		/// <summary>
		/// This component holds settings only and has no methods of its own.
		/// </summary>
		[Header("Check to disable automatic achievement unlocking")]
		public bool pbDisable;
		/// <summary>
		/// Each entry pairs an achievement name with the score that unlocks it.
		/// </summary>
		[Header("List of achievements to unlock")]
		public X_ScoreAchievement[] paxAchievements;
	}
}
