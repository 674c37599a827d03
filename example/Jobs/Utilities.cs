// Job `utilities`: calraNix.KUtilities with scpAppInfo, kGameParamsXML.szFileName and the kVarsWP helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using calraNix;
using UnityEngine;
using UnityEngine.SceneManagement;
using WP_Editor;

namespace Example
{
	public static class UtilitiesJob
	{
		// The scene: the app's settings component and the sound manager that plays the click.
		public static scpAppInfo Build(Args a)
		{
			// Created inactive so the link and name fields are set before the component wakes up.
			GameObject info = Host.Inactive("AppInfo");
			scpAppInfo app = info.AddComponent<scpAppInfo>();
			app.SZ_APPSTORE_LINK = a.Str("appstore", "https://apps.example.test/app");
			app.SZ_PLAYSTORE_LINK = a.Str("playstore", "https://play.example.test/app");
			app.SZ_APPSTORE_HOMEPAGE = a.Str("appstore-home", "https://apps.example.test/dev");
			app.SZ_PLAYSTORE_HOMEPAGE = a.Str("playstore-home", "https://play.example.test/dev");
			app.SZ_FACEBOOK_LINK = a.Str("facebook", "https://social.example.test/game");
			app.SZ_TWITTER_LINK = a.Str("twitter", "https://micro.example.test/game");
			app.SZ_SUPPORT_EMAIL = a.Str("email", "support@example.test");
			app.SZ_APP_NAME = a.Str("app", "Traffic Race");
			info.SetActive(true);

			GameObject sound = Host.Inactive("SoundManager");
			sound.AddComponent<AudioSource>();
			scpSoundManager manager = sound.AddComponent<scpSoundManager>();
			// The click clip is set before SetActive(true), so the manager has it from its first
			// frame.
			manager.pkButton.pxClip = Host.MakeAudioClip("click", 0.2f);
			sound.SetActive(true);
			Host.RegisterScene("Main", () => { });
			// Registering the target scene lets vGoToScene load it later, and loading it creates
			// GarageRoot.
			Host.RegisterScene(a.Str("scene", "Garage"), () => new GameObject("GarageRoot"));
			Host.Step(1f / 60f);
			return app;
		}

		[Job("utilities")]
		static void Run(Args a)
		{
			Build(a);
			int id = a.Int("id", 3);
			Console.WriteLine("kGameParamsXML.szFileName(" + id + ") = " + kGameParamsXML.szFileName(id));
			string text = a.Str("text", "Traffic Race [1.0] Support & more");
			Console.WriteLine("szEscapeURL(\"" + text + "\") = " + KUtilities.szEscapeURL(text));
			// Seeding Unity's random generator makes the shuffle repeat for the same seed.
			UnityEngine.Random.InitState(a.Int("seed", 7));
			Console.WriteLine("aiGenerateShuffleIndices(" + a.Int("n", 6) + ") = " + string.Join(",", KUtilities.aiGenerateShuffleIndices(a.Int("n", 6))));

			string platform = a.Str("platform", "Android");
			// A platform name that does not parse falls back to LinuxPlayer, and the URLs opened
			// below depend on this choice.
			Host.SetPlatform(Enum.TryParse(platform, out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer);
			KUtilities.vRateApp();
			KUtilities.vShowMoreGames();
			KUtilities.vOpenFacebookPage();
			KUtilities.vOpenTwitterPage();
			KUtilities.vContactUs();
			Console.WriteLine("platform " + Application.platform + ", URLs opened:");
			foreach (string url in Host.OpenedUrls) Console.WriteLine("  " + url);

			KUtilities.vButtonClickSound();
			Console.WriteLine("click sound played: " + string.Join(",", Host.PlayedSounds.Select(s => s.clip.name + "@" + s.volume)));

			// With timeScale at 0 game time stands still, so only a wait measured in real seconds
			// can end; the printed game time shows that it did not move.
			Time.timeScale = 0f;
			var waiter = new GameObject("Waiter").AddComponent<scpAppInfo>();
			int frames = 0;
			bool done = false;
			// Wait sets done once the inner wait finishes; the loop counts 0.1 s steps until then,
			// and the 1000-step cap stops it if the wait never ends.
			waiter.StartCoroutine(Wait(KUtilities.ieWaitForRealSeconds(a.Float("wait", 0.5f)), () => done = true));
			while (!done && frames < 1000) { Host.Step(0.1f); frames++; }
			Console.WriteLine("ieWaitForRealSeconds(" + a.Float("wait", 0.5f) + ") ended after " + frames + " frames of 0.1 s with timeScale 0 (game time " + Time.time + ")");
			// Restores normal time so the later frames move game time again.
			Time.timeScale = 1f;

			var serials = a.Str("serials", "5,2,9,1").Split(',').Select(int.Parse).ToList();
			var points = serials.Select(s => { var wp = new GameObject("WP_" + s).AddComponent<kWayPoint>(); wp.piSerial = s; return wp; }).ToList();
			points.Sort(kVarsWP.iSortBySerial);
			Console.WriteLine("waypoints sorted by serial: " + string.Join(",", points.Select(w => w.piSerial)));
			// r2 holds the same three serials as r1 in rotated order, while r3 differs from r1
			// only in its next serial.
			var r1 = new kVarsWP.X_NoRoute { iSerialPrev = 1, iSerialNode = 2, iSerialNext = 3 };
			var r2 = new kVarsWP.X_NoRoute { iSerialPrev = 3, iSerialNode = 1, iSerialNext = 2 };
			var r3 = new kVarsWP.X_NoRoute { iSerialPrev = 1, iSerialNode = 2, iSerialNext = 4 };
			Console.WriteLine("X_NoRoute (1,2,3) equals (3,1,2): " + r1.Equals(r2) + ", equals (1,2,4): " + r1.Equals(r3) + ", same hash as (3,1,2): " + (r1.GetHashCode() == r2.GetHashCode()));

			KUtilities.vGoToScene(a.Str("scene", "Garage"));
			// One frame after vGoToScene lets the scene change take effect before the active scene
			// and AppInfo are checked.
			Host.Step(1f / 60f);
			Console.WriteLine("scene after vGoToScene: " + SceneManager.GetActiveScene().name + ", AppInfo kept: " + (GameObject.Find("AppInfo") != null));
			Console.WriteLine("mistake: vGoToScene(\"NoSuchScene\") ->");
			KUtilities.vGoToScene("NoSuchScene");
		}

		/// <summary>
		/// Yielding the inner enumerator makes the coroutine run it to the end before done is
		/// called.
		/// </summary>
		static IEnumerator Wait(IEnumerator inner, Action done) { yield return inner; done(); }
	}
}
