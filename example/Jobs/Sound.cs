// Job `sound`: calraNix.scpSoundManager: music and sounds played, muted, toggled and remembered in PlayerPrefs.
using System;
using System.Linq;
using calraNix;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Example.MenusKit;

namespace Example
{
	/// <summary>
	/// Registers a "Main" scene that builds one scpSoundManager with generated clips and mute and
	/// music buttons. It loads that scene and reads the manager back through Singleton. Every
	/// played sound lands in Host.PlayedSounds, and Plays prints only the entries after a mark, so
	/// each step shows its own plays. Run plays music and a burst of coin sounds, waits most of a
	/// clip, toggles music and mute by clicking the buttons, then reloads the scene with music off
	/// and plays music again.
	/// </summary>
	public static class SoundJob
	{
		// The scene's sound manager with its clips (length `clip` seconds, music 30 s, at most `max-sounds` at once) and the mute and music buttons.
		public static scpSoundManager BuildManager(Args a)
		{
			GameObject go = Host.Inactive("SoundManager");
			scpSoundManager m = go.AddComponent<scpSoundManager>();
			float len = a.Float("clip", 0.5f);
			foreach (string k in new[] { "pkButton", "pkCoin", "pkPlace", "pkPlaceUp", "pkGameOver", "pkTick", "pkRewarded" })
				((scpSoundManager.K_Sound)Inspector.Get(m, k)).pxClip = Host.MakeAudioClip(k.Substring(2).ToLowerInvariant(), len);
			m.pkBackground.pxClip = Host.MakeAudioClip("music", 30f);
			m.piMaxSimultaneousSounds = a.Int("max-sounds", 7);
			Btn("BtMute", go.transform, m.vToggleMute);
			Btn("BtMusic", go.transform, m.vToggleMusic);
			go.SetActive(true);
			return m;
		}

		public static scpSoundManager Build(Args a)
		{
			// The lambda captures a, so the reload near the end rebuilds the manager with the same
			// settings.
			Host.RegisterScene("Main", () => BuildManager(a));
			SceneManager.LoadScene("Main");
			Host.Frames(2);
			return Singleton<scpSoundManager>.Instance;
		}

		static string State(scpSoundManager m)
		{
			AudioSource s = m.GetComponent<AudioSource>();
			return "music " + (s.clip?.name ?? "none") + " playing " + s.isPlaying + " loop " + s.loop + ", muted " + s.mute + ", prefs: muted " + m.bIsMuted() + " music off " + m.bIsMusicOff();
		}
		static string Plays(int from) { return string.Join(" ", Host.PlayedSounds.Skip(from).Select(p => p.clip.name + "@" + p.volume.ToString("0.###"))); }

		[Job("sound")]
		static void Run(Args a)
		{
			scpSoundManager m = Build(a);
			Console.WriteLine("start: " + State(m));
			m.vPlayMusic(m.pkBackground);
			Console.WriteLine("vPlayMusic: " + State(m));
			int n = a.Int("coins", 9);
			// All n coin sounds are requested in one frame. With the defaults, 9 exceeds the
			// 7-sound maximum.
			for (int i = 0; i < n; i++) m.vPlaySound(m.pkCoin);
			Console.WriteLine(n + " coin sounds at once (max " + m.piMaxSimultaneousSounds + "): " + Plays(0) + "; counted playing " + m.pkCoin.piSimultaneousPlayCount);
			// Waits ceil(clip × 0.7 × 60) + 1 frames, about 22 with the default 0.5 s clip.
			Host.Frames(Mathf.CeilToInt(a.Float("clip", 0.5f) * 0.7f * 60f) + 1);
			int mark = Host.PlayedSounds.Count;
			m.vPlaySound(m.pkCoin, false, 0.8f);
			Console.WriteLine("after 70% of the clip: counted playing " + m.pkCoin.piSimultaneousPlayCount + ", unscaled play: " + Plays(mark));

			// BtMusic is clicked three times in all and BtMute once. The reload at the end follows
			// the third music click, which the final line labels as music off.
			Click("BtMusic");
			Console.WriteLine("music toggled: " + State(m));
			m.vPlayMusic(m.pkBackground);
			Console.WriteLine("mistake: vPlayMusic with music off -> " + State(m));
			Click("BtMusic");
			Console.WriteLine("music toggled: " + State(m));
			Click("BtMute");
			mark = Host.PlayedSounds.Count;
			m.vPlaySound(m.pkButton);
			Console.WriteLine("mute toggled: " + State(m) + "; click played " + Plays(mark));
			Click("BtMusic");
			SceneManager.LoadScene("Main");
			Host.Frames(2);
			// m is fetched again from Singleton after the reload instead of reusing the reference
			// from before it.
			m = Singleton<scpSoundManager>.Instance;
			m.vPlayMusic(m.pkBackground);
			Console.WriteLine("music off, scene reloaded, vPlayMusic: " + State(m));
		}
	}
}
