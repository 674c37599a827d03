// Job `garage`: scpCharacterScroller, scpCharacter, scpCharacterManager: cars scrolled by mouse drags, snapped and rotated over frames, selected when the level's coins reach the price or refused.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Example.MenusKit;

namespace Example
{
	/// <summary>
	/// Builds the garage scene on top of the level-select scene and the sound manager: a character
	/// manager whose car prefabs carry the given prices, and a character scroller wired to the
	/// level panel. Drag feeds mouse positions over frames. Show reads the centred car through the
	/// scroller's private goCurrentCharacter field and lists each car's position, scale, lock state
	/// and colour alpha. Select presses the select button only while it is active and reports true
	/// once the scroller compares equal to null; Run stops there, otherwise drags again and tries
	/// once more.
	/// </summary>
	public static class GarageJob
	{
		// The garage scene: the level panel, the sound manager, the character manager with its car prefabs (prices `prices`, the first free) and the scroller.
		public static scpLevelSelect BuildScene(Args a)
		{
			// The level panel is built first because the scroller is given it below.
			scpLevelSelect sel = LevelSelectJob.BuildScene(a);
			SoundJob.BuildManager(a);
			GameObject prefabs = Host.Inactive("Prefabs");
			// Prices default to 0,50,100,200, one car per entry; only the first car is marked
			// free.
			int[] prices = a.Str("prices", "0,50,100,200").Split(',').Select(int.Parse).ToArray();
			GameObject manager = Host.Inactive("CharacterManager");
			// The prefabs stay under the never-activated Prefabs object, each a car with
			// scpCharacter and a Body child whose Standard material is named after the car.
			manager.AddComponent<scpCharacterManager>().paoCharacters = prices.Select((price, i) =>
			{
				var car = new GameObject("Car" + i);
				car.transform.SetParent(prefabs.transform, false);
				scpCharacter c = car.AddComponent<scpCharacter>();
				c.piPrice = price;
				c.pbIsFree = i == 0;
				var body = new GameObject("Body", typeof(MeshRenderer));
				body.transform.SetParent(car.transform, false);
				body.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Car" + i };
				return car;
			}).ToArray();
			manager.SetActive(true);
			GameObject go = Host.Inactive("CharacterScroller");
			scpCharacterScroller sc = Wire(go.AddComponent<scpCharacterScroller>());
			Inspector.Set(sc, "gscLevel", sel);
			sc.pv3CenterPoint = new Vector3(0f, 0f, a.Float("center-z", 5f));
			// The select button's click is bound to vSelectButton before the scroller's object is
			// activated.
			sc.puibtSelectButon.onClick.AddListener(sc.vSelectButton);
			go.SetActive(true);
			return sel;
		}

		public static scpCharacterScroller Build(Args a)
		{
			// LevelSelectJob.Build gets BuildScene as its scene builder; the scroller is then
			// found by type.
			LevelSelectJob.Build(a, BuildScene);
			return UnityEngine.Object.FindObjectOfType<scpCharacterScroller>();
		}

		// A mouse drag of dx pixels over `frames` frames, released, then the snap's frames.
		public static void Drag(float dx, int frames = 10)
		{
			// Pressed at (640, 300) for one step, then moved dx/frames per frame: -130 over 10
			// frames is 13 px left each frame, released at x 510, then 30 frames for the snap.
			var from = new Vector3(640f, 300f, 0f);
			Host.SetMouse(from, true);
			Host.Step(1f / 60f);
			for (int i = 1; i <= frames; i++) { Host.SetMouse(from + new Vector3(dx * i / frames, 0f, 0f), true); Host.Step(1f / 60f); }
			Host.SetMouse(from + new Vector3(dx, 0f, 0f), false);
			Host.Frames(30);
		}

		/// <summary>
		/// The private field is read by name and cast to GameObject.
		/// </summary>
		public static GameObject Current(scpCharacterScroller sc) { return (GameObject)Inspector.Get(sc, "goCurrentCharacter"); }

		/// <summary>
		/// Adding 0.0 turns a negative zero into positive zero, so a value rounding to -0 prints as
		/// 0.
		/// </summary>
		static string F(float v) { return (Math.Round(v, 2) + 0.0).ToString(); }	// no "-0"

		static void Show(scpCharacterScroller sc, string when)
		{
			Console.WriteLine(when + ": centered " + Current(sc).name + " (rotation y " + Current(sc).transform.eulerAngles.y.ToString("0.#") + "), level " + kGmParamsCtrlr.piLevelCurr
				+ ", coins " + sc.puitxTotalCoins.text + ", select shown " + sc.puibtSelectButon.gameObject.activeSelf + ", lock shown " + sc.puibtLockButon.gameObject.activeSelf);
			// Cars are listed in child order under the scroller, with x and z through F and the
			// alpha of each body material's _Color.
			Console.WriteLine("  cars: " + string.Join("  ", sc.GetComponentsInChildren<scpCharacter>().Select(c => c.name + " x " + F(c.transform.position.x)
				+ " z " + F(c.transform.position.z) + " scale " + F(c.transform.localScale.x) + (c.pbIsUnlocked ? " unlocked" : " locked")
				+ " colour a " + c.GetComponentInChildren<Renderer>().material.GetColor("_Color").a)));
		}

		// A player's press of the select button: refused while the button is hidden; true once the race scene is loaded.
		static bool Select(scpCharacterScroller sc)
		{
			scpCharacter c = Current(sc).GetComponent<scpCharacter>();
			// Coins come from the player's record at the current level index.
			Console.WriteLine("select " + c.name + " (price " + c.piPrice + ", level " + kGmParamsCtrlr.piLevelCurr + " coins " + kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins + ")");
			if (!sc.puibtSelectButon.gameObject.activeSelf) { Console.WriteLine("  -> refused: select hidden, lock shown " + sc.puibtLockButon.gameObject.activeSelf); return false; }
			sc.puibtSelectButon.onClick.Invoke();
			Host.Step(1f / 60f);
			Console.WriteLine("  -> unlocked " + c.pbIsUnlocked + ", saved character " + PlayerPrefs.GetInt(scpCharacterManager.SZ_CURRENT_CHARACTER_KEY, -1) + ", scene " + SceneManager.GetActiveScene().name);
			// True only when sc now compares equal to null, as a destroyed Unity object does once
			// the race scene has replaced the garage.
			return sc == null;
		}

		[Job("garage")]
		static void Run(Args a)
		{
			scpCharacterScroller sc = Build(a);
			Show(sc, "start");
			Host.Frames(a.Int("frames", 60));
			Show(sc, "after " + a.Int("frames", 60) + " frames");
			// Sounds played during the drag are the entries past the count marked here.
			int mark = Host.PlayedSounds.Count;
			float drag = a.Float("drag", -130f);
			Drag(drag);
			Show(sc, "dragged " + drag + " px and snapped (" + string.Join(",", Host.PlayedSounds.Skip(mark).Select(p => p.clip.name)) + " played)");
			// A selection that loaded the race scene ends the run, since the scroller no longer
			// exists.
			if (Select(sc)) return;
			Drag(drag);
			Show(sc, "dragged " + drag + " px again");
			Select(sc);
		}
	}
}
