// Stand-in for the Unity engine (UnityEngine): audio sources, clips and listener, animators and particle systems as kept data, written from the scripts' calls.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; } // seconds; 0 when unknown
	}

	public class AudioListener : Behaviour { }

	// Playback state follows game time: a clip with a known length stops by itself unless looping.
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		bool playing, paused;
		float startedAt, pausedAt;

		public bool isPlaying
		{
			get
			{
				if (!playing || paused) return false;
				if (!loop && clip != null && clip.length > 0f && pitch != 0f && (Time.time - startedAt) * Mathf.Abs(pitch) >= clip.length) playing = false;
				return playing;
			}
		}
		public void Play()
		{
			if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			if (clip == null) return;
			playing = true; paused = false; startedAt = Time.time;
		}
		public void Stop() { playing = paused = false; }
		public void Pause() { if (playing && !paused) { paused = true; pausedAt = Time.time; } }
		public void UnPause() { if (paused) { paused = false; startedAt += Time.time - pausedAt; } }
		// One-shots overlap whatever plays; each is recorded in Host.PlayedSounds.
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
			Host.PlayedSounds.Add(new Host.SoundPlay { source = this, clip = clip, volume = mute ? 0f : volume * volumeScale, position = transform.position });
		}
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
		{
			if (clip == null) { Debug.LogError("PlayClipAtPoint was called with a null AudioClip."); return; }
			Host.PlayedSounds.Add(new Host.SoundPlay { clip = clip, volume = volume, position = position });
		}
	}

	public class AnimationClip : Object
	{
		public WrapMode wrapMode { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; internal set; } = new AnimationClip[0];
	}

	// Keeps parameters by hash and the last state asked for by Play (read back through Host.AnimatorState).
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		readonly Dictionary<int, bool> triggers = new Dictionary<int, bool>();
		internal string state;

		public static int StringToHash(string name) { byte[] b = Encoding.UTF8.GetBytes(name ?? ""); return (int)(Crc32.Update(0xFFFFFFFFu, b, 0, b.Length) ^ 0xFFFFFFFFu); }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { triggers[id] = true; }
		// A trigger reads as a bool: true while set.
		public bool GetBool(string name) { return triggers.TryGetValue(StringToHash(name), out bool v) && v; }
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { state = stateName; }
	}

	// Play/stop state only; a system made in code starts stopped.
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }
		public bool isStopped { get { return !isPlaying && !isPaused; } }
		public void Play() { isPlaying = true; isPaused = false; }
		public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
		public void Stop() { isPlaying = isPaused = false; }
	}
}
