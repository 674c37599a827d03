using System;
using UnityEngine;

namespace calraNix {

	public class scpScoreManager : MonoBehaviour {

		public static scpScoreManager Instance { get; private set; }

		public int piScore { get; private set; }
		public int piHighScore{ get; private set; }
		public bool pbHasNewHighScore { get; private set; }

        // events
		public static event Action<int> pevScoreUpdated = delegate {};
		public static event Action<int> pevHighscoreUpdated = delegate {};

		private const string SZ_HIGHSCORE = "SZ_HIGHSCORE";

		//--------------------------------------------------------------------------------------
		// ---- Unity's Methods ----

		void Awake() {
			// The duplicate is removed in the same frame, so only the first instance keeps
			// handling scores.
			if (Instance) {
				DestroyImmediate (gameObject);
			} else {
				Instance = this;
				DontDestroyOnLoad (gameObject);
			}
		}

		void Start() {
			// Score starts at 0 and the saved record is loaded before any score is added.
			vReset();
		}

		//--------------------------------------------------------------------------------------
		// ---- wdScoreManager's Methods ----

		public void vReset()
		{
			// reset the score to 0
			piScore = 0;
			// load the recorded highscore from PlayerPrefs
			piHighScore = PlayerPrefs.GetInt(SZ_HIGHSCORE, 0);
			// mark new highscore flag as false
			pbHasNewHighScore = false;
		}

		public void vAddScore(int i_Amount) {
			piScore += i_Amount;
			// Notify score updated
			pevScoreUpdated(piScore);

			// After a new record, piHighScore equals piScore, so adding 0 or a negative amount
			// turns the flag back to false.
			if (piScore > piHighScore) {
				// Update highscore if score exceeds current record
				UpdateHighScore(piScore);
				pbHasNewHighScore = true;
			}
			else {
				pbHasNewHighScore = false;
			}
		}

		public void UpdateHighScore(int i_NewHighScore) {
			// Only raises the record. Equal or lower values are ignored and raise no event.
			if (i_NewHighScore > piHighScore) {
				// Set as highscore
				piHighScore = i_NewHighScore;
				// Save highscore to PlayerPrefs
				PlayerPrefs.SetInt(SZ_HIGHSCORE, piHighScore);
				// Notify highscore updated
				pevHighscoreUpdated(piHighScore);
			}
		}
	}
}
