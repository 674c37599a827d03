using UnityEngine;
using System;
using UnityEngine.UI;

namespace calraNix
{
	/// <summary>
	/// This script controls the absolute time feature
	/// It is used to control whether the player can receive a reward this time or wait for next interval
	/// 
	/// The important thing to know is that by using DateTime.Now property we are dependent on the device time
	/// and this will break our daily reward feature if the user can freely change time.
	/// </summary>
	public class scpDailyRewardController : MonoBehaviour
	{
		//PlayerPrefsKey
		const string SZ_NextRewardTimePPK = "SGLIB_NEXT_DAILY_REWARD_TIME";

		// Singleton
		public static scpDailyRewardController Instance { get; private set; }

		[Header("Check to disable Daily Reward Feature")]
		public bool pbDisable;
		[Header("Daily Reward Config")]
		[Tooltip("Number of hours between 2 rewards")]
		public int piRewardIntervalHours = 6;
		[Tooltip("Number of minues between 2 rewards")]
		public int piRewardIntervalMinutes;
		[Tooltip("Number of seconds between 2 rewards")]
		public int piRewardIntervalSeconds;
		public float pfMinRewardValue = 20; // Rewarded coin randomly from this value
		public float pfMaxRewardValue = 50; // up to this value

		public TimeSpan pxTimeUntilReward { get; private set; } // Time until player gets their next reward

		private DateTime gdNextRewardTime;

		// Unity's Awake
		void Awake()
		{
			// Only the first instance survives scene loads. Later copies destroy their own object,
			// so one reward time is in effect.
			if (Instance)
			{
				Destroy(gameObject);
			}
			else
			{
				Instance = this;
				DontDestroyOnLoad(gameObject);
			}
		}

		// Unity's Start
		void Start()
		{
			// Restored from PlayerPrefs. On first launch it is set to now, so pxTimeUntilReward is
			// at or below zero and a reward is due at once.
			gdNextRewardTime = xGetNextRewardTime ();
		}

		// Unity's Update
		void Update()
		{
			// Calculate time until player gets their next reward
			pxTimeUntilReward = xCalculateTimeUntil(gdNextRewardTime);
		}

		/// <summary>
		/// Starts a new wait, e.g. (6, 0, 0) puts the next reward six hours from now. The time is
		/// saved at once so it survives restarts.
		/// </summary>
		public void vSetNextRewardTime (int i_Hours, int i_Minutes, int i_Seconds)
		{
			gdNextRewardTime = DateTime.Now.Add(new TimeSpan(i_Hours, i_Minutes, i_Seconds));
			vStoreNextRewardTime (gdNextRewardTime);
		}

		// Return (time - the present) in TimeSpan format
		private TimeSpan xCalculateTimeUntil(DateTime x_Time)
		{
			// Negative once the reward time has passed.
			return x_Time.Subtract(DateTime.Now);
		}

		private void vStoreNextRewardTime(DateTime x_Time)
		{
			// Binary is used to convert the value to string (a PlayerPrefs required type) then to 64bit integer
			PlayerPrefs.SetString(SZ_NextRewardTimePPK, x_Time.ToBinary().ToString());
			// Written to disk immediately, so quitting right after a claim still keeps the new
			// time.
			PlayerPrefs.Save();
		}

		private DateTime xGetNextRewardTime()
		{
			// Get the previously saved time return it
			string sz_Time = PlayerPrefs.GetString(SZ_NextRewardTimePPK, string.Empty); // 2nd arg is for first launch data
			// ToBinary keeps the DateTimeKind, so a saved local time comes back as local. A stored
			// string that is not a number makes Convert.ToInt64 throw.
			if (!string.IsNullOrEmpty(sz_Time))
				return DateTime.FromBinary(Convert.ToInt64(sz_Time));
			else
				return DateTime.Now; // first time - Set next reward time to the present
		}
	}
}
