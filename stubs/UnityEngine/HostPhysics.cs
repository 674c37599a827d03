// Stand-in for the Unity engine (UnityEngine): host-only calls for physics, audio, animation and rendering data.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Host
	{
		// A sound started by PlayOneShot (source set) or AudioSource.PlayClipAtPoint (source null).
		public sealed class SoundPlay
		{
			public AudioSource source;
			public AudioClip clip;
			public float volume;
			public Vector3 position;
		}
		public static readonly List<SoundPlay> PlayedSounds = new List<SoundPlay>();

		// What the engine hands to OnCollisionEnter when the receiver touches `other`.
		public static Collision MakeCollision(Collider other, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			return new Collision { collider = other, relativeVelocity = relativeVelocity, contacts = contacts ?? new ContactPoint[0] };
		}
		public static ContactPoint MakeContact(Vector3 point, Vector3 normal, Collider thisCollider = null, Collider otherCollider = null)
		{
			return new ContactPoint { point = point, normal = normal.normalized, thisCollider = thisCollider, otherCollider = otherCollider };
		}

		public static AudioClip MakeAudioClip(string name, float length) { return new AudioClip { name = name, length = length }; }
		public static RuntimeAnimatorController MakeAnimatorController(string name, params AnimationClip[] clips)
		{
			return new RuntimeAnimatorController { name = name, animationClips = clips ?? new AnimationClip[0] };
		}
		// The state last asked for with Animator.Play, or null.
		public static string AnimatorState(Animator animator) { return animator.state; }

		// Clears this part's static state (called from Reset).
		internal static void ResetMedia()
		{
			PlayedSounds.Clear();
			RenderTexture.active = null;
			QualitySettings.Reset();
			Gizmos.color = Color.white;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			Renderer.ResetCameraCache();
		}
	}
}
