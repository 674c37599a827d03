// Job `score`: calraNix.scpScoreManager with scpScoreCounter: a point for each pass of the player through the score line, the best score kept in PlayerPrefs.
using System;
using calraNix;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Example.MenusKit;

namespace Example
{
	public static class ScoreJob
	{
		// The scene: the score manager, the score line (a trigger), the player (tagged Player) and a rock.
		public static void BuildScene()
		{
			new GameObject("ScoreManager").AddComponent<scpScoreManager>();
			var line = new GameObject("ScoreLine", typeof(BoxCollider), typeof(scpScoreCounter));
			line.GetComponent<BoxCollider>().isTrigger = true;
			new GameObject("Player", typeof(BoxCollider)).tag = "Player";
			new GameObject("Rock", typeof(BoxCollider));
		}

		// `best`: the record an earlier session saved.
		public static scpScoreManager Build(Args a)
		{
			PlayerPrefs.SetInt(Key(typeof(scpScoreManager), "SZ_HIGHSCORE"), a.Int("best", 3));
			Host.RegisterScene("Main", BuildScene);
			SceneManager.LoadScene("Main");
			Host.Frames(2);
			return scpScoreManager.Instance;
		}

		// `who` runs through the score line.
		public static void Pass(string who) { Host.Trigger("OnTriggerEnter", GameObject.Find("ScoreLine"), GameObject.Find(who).GetComponent<Collider>()); }

		static string State(scpScoreManager m) { return "score " + m.piScore + ", best " + m.piHighScore + ", new best " + m.pbHasNewHighScore + ", saved best " + PlayerPrefs.GetInt(Key(typeof(scpScoreManager), "SZ_HIGHSCORE")); }

		[Job("score")]
		static void Run(Args a)
		{
			scpScoreManager m = Build(a);
			Console.WriteLine("start: " + State(m));
			for (int i = 1; i <= a.Int("passes", 5); i++) { Pass("Player"); Console.WriteLine("player pass " + i + ": " + State(m)); }
			Pass("Rock");
			Console.WriteLine("mistake: an untagged rock passes -> " + State(m));
			SceneManager.LoadScene("Main");
			Host.Frames(2);
			Console.WriteLine("scene reloaded: managers " + UnityEngine.Object.FindObjectsOfType<scpScoreManager>().Length + ", kept one " + (scpScoreManager.Instance == m) + ": " + State(m));
			m.vReset();
			Console.WriteLine("vReset for a new game: " + State(m));
		}
	}
}
