// Job `runner`: scpPlayerController (chosen car's model, moving the way it faces once the race is on, stopping on the crash), scpGoldController
// (bouncing, collected on touch), scpPlaneController (sliding platforms, one leaving the screen and destroyed).
using System;
using System.Collections.Generic;
using System.Linq;
using calraNix;
using UnityEngine;
using static Example.EffectsKit;

namespace Example
{
	/// <summary>
	/// Builds a small runner scene and plays it on a timeline. Build makes a camera, a sound
	/// manager with a coin clip, a character list of two car prefabs, a player record and a prepare
	/// state. It then adds the player with its body, coins along Z and two moving platforms. Run
	/// starts the race at one time, sets game over at another and stops a platform. Each step it
	/// feeds coin contacts from Contacts, samples the state, and at the end prints the car model
	/// used and the coins left.
	/// </summary>
	public static class RunnerJob
	{
		/// <summary>
		/// A car prefab whose mesh has two corner vertices, so its bounds span `length` along Z:
		/// "Van" with length 3 runs from z -1.5 to 1.5.
		/// </summary>
		static GameObject Car(string name, float length)
		{
			GameObject car = Host.Inactive(name); // a prefab: never active in the scene
			var mesh = new Mesh { name = name, vertices = new[] { new Vector3(-0.5f, 0f, -length / 2), new Vector3(0.5f, 1f, length / 2) } };
			mesh.RecalculateBounds();
			car.AddComponent<MeshFilter>().sharedMesh = mesh;
			car.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "skin-" + name };
			return car;
		}
		/// <summary>
		/// Creates an inactive object with a renderer and a trigger box, sets the component's
		/// fields from name/value pairs, then activates it.
		/// </summary>
		static T At<T>(string name, Vector3 at, params object[] pairs) where T : Component
		{
			GameObject go = Host.Inactive(name);
			go.transform.position = at;
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>().isTrigger = true;
			T c = Inspector.Set(go.AddComponent<T>(), pairs);
			go.SetActive(true);
			return c;
		}

		// The scene: camera, sound manager, garage's car list, the player (rotation 0: facing Z), coins on its way and two moving platforms.
		public static scpPlayerController Build(Args a)
		{
			var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
			// An orthographic camera 10 units back on Z.
			cam.orthographic = true; cam.transform.position = new Vector3(0f, 0f, -10f);
			GameObject sound = Host.Inactive("SoundManager");
			sound.AddComponent<scpSoundManager>().pkCoin.pxClip = Host.MakeAudioClip("coin", 0.3f);
			sound.SetActive(true);
			var garage = Add<scpCharacterManager>("CharacterManager", null, "paoCharacters", new[] { Car("Van", 3f), Car("Cab", 2f) });
			// With the default index 1 the chosen car is "Cab".
			garage.piCurrentCharacterIndex = a.Int("car", 1);
			// The game manager's setup: a player record (coins already won on this level), state ePrepare.
			kPlayerCtrlr.vCreateItem();
			kGmParamsCtrlr.piLevelCurr = a.Int("level", 0);
			// The coins already won start at 2 on the current level's racer.
			kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins = a.Int("coins", 2);
			kVars.peGameState = kVars.E_GameState.ePrepare;

			// The player stays inactive until its body and controller fields are set.
			GameObject player = Host.Inactive("Player");
			player.tag = "Player";
			player.AddComponent<BoxCollider>();
			GameObject body = Host.Inactive("Body", player.transform);
			// The body's rigidbody is kinematic.
			body.AddComponent<MeshFilter>(); body.AddComponent<MeshRenderer>(); body.AddComponent<Rigidbody>().isKinematic = true;
			body.SetActive(true);
			// The moving speed defaults to 4.
			var pc = Inspector.Set(player.AddComponent<scpPlayerController>(), "poPlayerChild", body, "pfMovingSpeed", a.Float("speed", 4f));
			player.SetActive(true);

			// Coins are placed at the given z values on the player's line, by default 0, 3, 6 and
			// 12.
			foreach (float z in a.Str("gold", "0,3,6,12").Split(',').Select(float.Parse)) At<scpGoldController>("Gold" + z, new Vector3(0f, 0f, z));
			// PlatformX moves along X with amplitude 2, and PlatformZ with amplitude 1.
			At<scpPlaneController>("PlatformX", new Vector3(-7f, -2f, 0f), "pbIsMove", true, "pbMovingByXAxis", true, "pbIsTheTopXAxis", true, "piMovingAmplitude", 2, "pfPlaneMovingSpeed", 1f);
			At<scpPlaneController>("PlatformZ", new Vector3(2f, -2f, 0f), "pbIsMove", true, "piMovingAmplitude", 1, "pfPlaneMovingSpeed", 1f);
			return pc;
		}

		// The physics engine's part: OnTriggerEnter to a coin when the player's collider starts touching its trigger.
		public static Action Contacts(Collider player)
		{
			// The set lives in the closure, so every call of the returned action shares it.
			var touching = new HashSet<Collider>();
			return () => Example.Contacts.Track(player, UnityEngine.Object.FindObjectsOfType<scpGoldController>().Select(g => g.GetComponent<Collider>()), touching,
				c => Host.Trigger("OnTriggerEnter", c.gameObject, player));
		}

		[Job("runner")]
		static void Run(Args a)
		{
			scpPlayerController pc = Build(a);
			Transform body = pc.poPlayerChild.transform;
			float crash = a.Float("crash", 2.5f);
			// Returns "gone" once the named object can no longer be found.
			Func<string, string> x = n => GameObject.Find(n) == null ? "gone" : GameObject.Find(n).transform.position.x.ToString("0");
			// Default timeline: the race starts at 0.5 s, PlatformZ stops at 2 s and game over
			// comes at 2.5 s, over 4 s run in 0.05 s steps.
			new Watch()
				.Add("state/running/coins", () => kVars.peGameState + " " + pc.pbIsRunning + " " + kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins)
				.Add("Player z", () => pc.transform.position.z.ToString("0"))
				.Add("coins left", () => string.Join(",", UnityEngine.Object.FindObjectsOfType<scpGoldController>().Select(g => g.name)))
				.Add("coin sounds", () => Host.PlayedSounds.Count.ToString())
				.Add("PlatformX x", () => x("PlatformX"))
				.Add("PlatformZ z", () => GameObject.Find("PlatformZ").transform.position.z.ToString("0"))
				.Do(a.Float("race", 0.5f), () => kVars.peGameState = kVars.E_GameState.eRaceOn)
				.Do(crash, () => kVars.peGameState = kVars.E_GameState.eGameOver)
				.Do(a.Float("stop", 2f), () => GameObject.Find("PlatformZ").GetComponent<scpPlaneController>().pbStopMoving = true)
				.Each(Contacts(pc.GetComponent<Collider>()))
				.Run(a.Float("seconds", 4f), 0.05f)
				.Print();
			// Reports the mesh and material the body received, the recorded length and the final
			// z.
			Console.WriteLine("player body: mesh " + body.GetComponent<MeshFilter>().sharedMesh.name + ", material " + body.GetComponent<Renderer>().sharedMaterial.name + ", length " + Inspector.Get(pc, "gfPlayerScaleZ") + "; stopped at z " + pc.transform.position.z.ToString("0.00") + " after the crash at " + crash + " s");
			// Prints "none" when every coin has been collected.
			Console.WriteLine("coins not collected: " + string.Join("; ", UnityEngine.Object.FindObjectsOfType<scpGoldController>().Select(g => g.transform)
				.Select(g => g.name + " at z " + g.position.z.ToString("0") + ", height " + g.position.y.ToString("0.00") + ", turned " + g.eulerAngles.y.ToString("0") + " deg").DefaultIfEmpty("none")));
		}
	}
}
