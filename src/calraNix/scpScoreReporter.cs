using UnityEngine;

namespace calraNix
{
	/// <summary>
	/// Configuration for reporting score to the specified leaderboard
	/// </summary>
	public class scpScoreReporter : MonoBehaviour
	{
		/// <summary>
		/// Settings only. The component itself reports nothing and has no methods.
		/// </summary>
		[Header("Check to disable automatic score reporting")]
		public bool pbDisable;
		[Header("Name of the leaderboard to report score as declared with EasyMobile")]
		public string pszLeaderboardName = "Score";
	}
}
