using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace calraNix {

	/// <summary>
	/// Static helpers for real-time waits, click sound, scene loading and opening store, social and
	/// mail links.
	/// </summary>
	public static class KUtilities {
		// Wait for realtime seconds
		// :: f_Time :: Time to wait in seconds (real time)
		public static IEnumerator ieWaitForRealSeconds(float f_Time) {
			// Uses realtimeSinceStartup so the wait still ends while Time.timeScale is 0, e.g.
			// while the game is paused.
			float fStart = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup < fStart + f_Time) {
				yield return null;
			}
		}

		/// <summary>
		/// Plays click sound.
		/// </summary>
		public static void vButtonClickSound()
		{
			Singleton<scpSoundManager>.Instance.vPlaySound (Singleton<scpSoundManager>.Instance.pkButton);
		}

		/// <summary>
		/// Go to scene.
		/// </summary>
		/// <param name="sz_SceneName">Scene name.</param>
		public static void vGoToScene (string sz_SceneName) 
		{
			SceneManager.LoadScene (sz_SceneName);
		}

		/// <summary>
		/// Opens user to rate the app.
		/// </summary>
		public static void vRateApp()
		{
			// Any other platform falls through and nothing is opened.
			switch (Application.platform)
			{
			case RuntimePlatform.IPhonePlayer:
				Application.OpenURL(scpAppInfo.Instance.SZ_APPSTORE_LINK);
				break;
			case RuntimePlatform.Android:
				Application.OpenURL(scpAppInfo.Instance.SZ_PLAYSTORE_LINK);
				break;
			}
		}

		/// <summary>
		/// Opens the store homepage with more games.
		/// </summary>
		public static void vShowMoreGames()
		{
			switch (Application.platform)
			{
			case RuntimePlatform.IPhonePlayer:
			Application.OpenURL(scpAppInfo.Instance.SZ_APPSTORE_HOMEPAGE);
			break;
			case RuntimePlatform.Android:
			Application.OpenURL(scpAppInfo.Instance.SZ_PLAYSTORE_HOMEPAGE);
			break;
			}
		}

		public static void vOpenFacebookPage ()
		{
			Application.OpenURL (scpAppInfo.Instance.SZ_FACEBOOK_LINK);
		}

		public static void vOpenTwitterPage ()
		{
			Application.OpenURL (scpAppInfo.Instance.SZ_TWITTER_LINK);
		}

		/// <summary>
		/// Opens mail app for user to send email to support
		/// </summary>
		public static void vContactUs()
		{
			string emailAddr = scpAppInfo.Instance.SZ_SUPPORT_EMAIL;
			// The subject is escaped, e.g. "App [1.0] Support" keeps its spaces as %20 in the
			// mailto link.
			string emailSubject = szEscapeURL(scpAppInfo.Instance.SZ_APP_NAME + " [" + Application.version + "] Support");
			string emailBody = szEscapeURL(string.Empty);
			Application.OpenURL("mailto:" + emailAddr + "?subject=" + emailSubject + "&body=" + emailBody);
		}

		/// <summary>
		/// String to escape punctuation marks.
		/// :: sz_Url :: string containing punctuation marks (normal string)
		/// </summary>
		public static string szEscapeURL(string sz_Url)
		{
			return WWW.EscapeURL(sz_Url).Replace("+", "%20");
		}

		/// <summary>
		/// Generate a shuffle list of indices ranged 0 to i_Length.
		/// </summary>
		/// <param name="i_Length">array size.</param>
		public static int[] aiGenerateShuffleIndices(int i_Length)
		{
			int[] ai_IndicesArray = new int[i_Length];

			for (int i_Index = 0; i_Index < ai_IndicesArray.Length; i_Index++)
			{
				ai_IndicesArray[i_Index] = i_Index;
			}

			// Fisher-Yates shuffle. Int Range excludes its max, so i_Random is in [i_Index,
			// length-1]. Length 0 gives an empty array, and a negative length throws.
			for (int i_Index = 0; i_Index < ai_IndicesArray.Length; i_Index++)
			{
				int i_Temp = ai_IndicesArray[i_Index];
				int i_Random = UnityEngine.Random.Range(i_Index, ai_IndicesArray.Length);
				ai_IndicesArray[i_Index] = ai_IndicesArray[i_Random];
				ai_IndicesArray[i_Random] = i_Temp;
			}

			return ai_IndicesArray;
		}
	}
}
