using UnityEngine;
using System.Collections;
using System;

namespace calraNix {

	/// <summary>
	/// Plays one-shot sounds and music through a single AudioSource and keeps the mute and music
	/// settings in PlayerPrefs.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class scpSoundManager : Singleton<scpSoundManager> {

        protected static scpSoundManager gscCurrent;

        public scpSoundManager.K_Sound pkBackground;
		public scpSoundManager.K_Sound pkButton;
		public scpSoundManager.K_Sound pkCoin;
		public scpSoundManager.K_Sound pkPlace;
		public scpSoundManager.K_Sound pkPlaceUp;
		public scpSoundManager.K_Sound pkGameOver;
		public scpSoundManager.K_Sound pkTick;
		public scpSoundManager.K_Sound pkRewarded;

		/// <summary>
		/// Limit per K_Sound. Further requests for the same sound are dropped while this many are
		/// counted as playing.
		/// </summary>
		[Header("Max number allowed of same sounds playing together")]
		public int piMaxSimultaneousSounds = 7;

		public delegate void OnMuteStatusChanged(bool b_IsMuted);
		public static event OnMuteStatusChanged MuteStatusChanged = delegate { };
		public delegate void OnMusicStatusChanged(bool b_IsOn);
		public static event OnMusicStatusChanged MusicStatusChanged = delegate { };

		private const string SZ_MUTE_PREF_KEY = "MutePreference";
		/// <summary>
		/// Mute is stored as 1 or 0. A missing key reads as unmuted.
		/// </summary>
		private const int I_MUTED = 1;
		private const int I_UN_MUTED = 0;
		private const string SZ_MUSIC_PREF_KEY = "MusicPreference";
		/// <summary>
		/// Music is stored as 1 for on and 0 for off. A missing key reads as on, so music defaults
		/// to on.
		/// </summary>
		private const int I_MUSIC_OFF = 0;
		private const int I_MUSIC_ON = 1;

		private enum E_PlayingState
		{
			ePlaying,
			ePaused,
			eStopped
		}
		private AudioSource gscAudioSource;
		/// <summary>
		/// Tracks music apart from the AudioSource, so pause and resume only act from the matching
		/// state.
		/// </summary>
		private E_PlayingState geMusicState = E_PlayingState.eStopped;
        //-------------------------------------------------------
        // ---- Properties ----

        protected static scpSoundManager pscCurrent { 
			get { 
				// Logs when unset but still returns null.
				if (gscCurrent == null) 
					Debug.Log ("scpSoundManager no loaded!!!");
				return gscCurrent; 
			} 
		}

        //-------------------------------------------------------
        // ---- Unity's Methods ----

        // Functions

        // Handle Awake
        private void Awake() {
		}

		/// <summary>
		/// Unity's Start
		/// </summary>
		private void Start() {
            // Fetched here because Awake does nothing. vPlayMusic also fetches it lazily in case
            // it runs before Start.
            if (gscAudioSource == null)
                gscAudioSource = GetComponent<AudioSource>();

			// Applies the saved mute setting to the AudioSource at startup.
			vSetMute (bIsMuted ());
		}

        //-------------------------------------------------------
        // ---- Custom Methods ----
        #region Custom methods to play sounds

        /// <summary>
        /// Plays sound of k_Sound
        /// </summary>
        /// <param name="k_Sound">K_Sound.</param>
        /// <param name="b_AutoScaleVolume">If set to <c>true</c> the volume is divided by the number of simultaneous plays.</param>
        /// <param name="f_MaxVolumeScale">Maximum volume scale.</param>
		public void vPlaySound(scpSoundManager.K_Sound k_Sound, bool b_AutoScaleVolume = true, float f_MaxVolumeScale = 1)
		{
			// Runs as a coroutine so the play count can be lowered after a delay.
			StartCoroutine(iePlaySound(k_Sound, b_AutoScaleVolume, f_MaxVolumeScale));
		}

		private IEnumerator   iePlaySound(scpSoundManager.K_Sound k_Sound, bool b_AutoScaleVolume = true, float f_MaxVolumeScale = 1)
        {
            // Play sound only when current number of that sound is less than max allowed
            if (k_Sound.piSimultaneousPlayCount >= piMaxSimultaneousSounds)
                yield break;

            // The count lives on the shared K_Sound object, so it counts plays from every caller
            // of that sound.
            k_Sound.piSimultaneousPlayCount++;

			// Scale volume
			float fVol = f_MaxVolumeScale;
			// The count is at least 1 here. For example, the third overlapping play at scale 1
			// gets volume 1/3.
			if (b_AutoScaleVolume && k_Sound.piSimultaneousPlayCount > 0)
			{
				fVol /= k_Sound.piSimultaneousPlayCount;
			}

			gscAudioSource.PlayOneShot(k_Sound.pxClip, fVol);

			// For ease of management, the sound is decremented using the Coroutine's delay instead of using Update method
			float fDelay = k_Sound.pxClip.length * 0.7f; // Just take a ratio of 0.7f of the clip length
            // The slot frees after 70% of the clip, e.g. 0.7 s for a 1 s clip, so a new play can
            // start before the old one ends.
            yield return new WaitForSeconds(fDelay);
            k_Sound.piSimultaneousPlayCount--;
        }

        /// <summary>
        /// Plays background music
        /// </summary>
        /// <param name="k_Music">K_Music.</param>
        /// <param name="b_Music">If set to <c>true</c> the music loops.</param>
		public void vPlayMusic(scpSoundManager.K_Sound k_Music, bool b_Music = true)
		{
			// With music off nothing starts, and geMusicState is left as it was.
			if (bIsMusicOff () == true)
				return;

			if (gscAudioSource == null)
				gscAudioSource = GetComponent<AudioSource>();
			
            gscAudioSource.clip = k_Music.pxClip;
			gscAudioSource.loop = b_Music;
			gscAudioSource.Play();
            geMusicState = E_PlayingState.ePlaying;
		}

		public void vPauseMusic()
		{
			// Pausing when stopped or already paused has no effect.
			if (geMusicState == E_PlayingState.ePlaying)
			{
				gscAudioSource.Pause();
				geMusicState = E_PlayingState.ePaused;
			}
		}

		public void vResumeMusic()
		{
			if (geMusicState == E_PlayingState.ePaused)
			{
				gscAudioSource.UnPause();
				geMusicState = E_PlayingState.ePlaying;
			}
		}

		public void vStopMusic()
		{
			gscAudioSource.Stop();
			geMusicState = E_PlayingState.eStopped;
		}

		#endregion

		#region Mute Control
		public bool bIsMuted()
		{
			// return true if muted
			return PlayerPrefs.GetInt(SZ_MUTE_PREF_KEY, I_UN_MUTED) == I_MUTED;
		}

        public bool bIsMusicOff() {
            // return true if music off
            return PlayerPrefs.GetInt(SZ_MUSIC_PREF_KEY, I_MUSIC_ON) == I_MUSIC_OFF;
        }

		public void vToggleMute()
		{
			bool b_NewMuteStatus = !bIsMuted();
			if (b_NewMuteStatus)
			{
				PlayerPrefs.SetInt(SZ_MUTE_PREF_KEY, I_MUTED);
				MuteStatusChanged(true);
			}
			else
			{
				PlayerPrefs.SetInt(SZ_MUTE_PREF_KEY, I_UN_MUTED);
				MuteStatusChanged(false);
			}

			// Now mute the AudioSource
			vSetMute(b_NewMuteStatus);
		}

		public void vToggleMusic() {
			if (bIsMusicOff () == true) {
                // Case Music Off
				PlayerPrefs.SetInt(SZ_MUSIC_PREF_KEY, I_MUSIC_ON);
                // Turning music on only resumes paused music. If nothing was started, it stays
                // silent until vPlayMusic is called.
                if (geMusicState == E_PlayingState.ePaused) {
                    vResumeMusic();
                }
                MusicStatusChanged(true);
            }
			else
			{
                // Case Music On
				PlayerPrefs.SetInt(SZ_MUSIC_PREF_KEY, I_MUSIC_OFF);
                // Turning music off pauses rather than stops, so turning it back on resumes at the
                // same position.
                if (geMusicState == E_PlayingState.ePlaying) {
                    vPauseMusic();
                }
                MusicStatusChanged(false);
            }
        }

		/// <summary>
		/// Mute acts on the AudioSource itself, silencing effects and music alike. PlayOneShot
		/// calls still run and still count.
		/// </summary>
		private void vSetMute(bool b_IsMuted)
		{
            gscAudioSource.mute = b_IsMuted;
		}

        #endregion
        //---------------------------
        // ---- Definitions ----
        #region Definitions -- struct

        [Serializable]
        public class K_Sound
        {
            // Sound Bank Instance
            public AudioClip pxClip;

            // Hide in Editor for cleaner look
            [HideInInspector]
            public int piSimultaneousPlayCount;
        }

        #endregion
    }
}
