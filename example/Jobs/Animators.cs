// Job `animators`: scpCharAnimator (the inspector's clip triggered from a button, looping) and scpClipAnimator (clips triggered one after another).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.EffectsKit;

namespace Example
{
	public static class AnimatorsJob
	{
		static GameObject Animated(string name, AnimationClip[] clips)
		{
			GameObject go = Host.Inactive(name);
			go.AddComponent<Animator>().runtimeAnimatorController = Host.MakeAnimatorController(name + "Controller", clips);
			return go;
		}
		public static string Triggers(Animator an, AnimationClip[] clips) { return string.Join(",", clips.Where(c => an.GetBool(c.name)).Select(c => c.name)); }

		// The scene: a driver whose clip a button plays, a dancer running its clip list, and a button wired to the driver.
		public static (scpCharAnimator driver, scpClipAnimator dancer, Button play, AnimationClip[] clips) Build(Args a)
		{
			AnimationClip[] clips = a.Str("clips", "Idle,Wave,Dance").Split(',').Select(n => new AnimationClip { name = n }).ToArray();
			GameObject d = Animated("Driver", clips);
			var driver = Inspector.Set(d.AddComponent<scpCharAnimator>(), "giMyAnimation", a.Int("clip", 1));
			d.SetActive(true);
			GameObject c = Animated("Dancer", clips);
			var dancer = Inspector.Set(c.AddComponent<scpClipAnimator>(), "gascAnimations", clips, "gfDelay_s", a.Float("delay", 1f));
			c.SetActive(true);
			var play = new GameObject("PlayButton").AddComponent<Button>();
			play.onClick.AddListener(driver.vRunAnimation);
			return (driver, dancer, play, clips);
		}

		[Job("animators")]
		static void Run(Args a)
		{
			var s = Build(a);
			Animator da = s.driver.GetComponent<Animator>(), ca = s.dancer.GetComponent<Animator>();
			new Watch()
				.Add("scpCharAnimator triggers", () => Triggers(da, s.clips) + " loops:" + string.Join(",", s.clips.Where(c => c.wrapMode == WrapMode.Loop).Select(c => c.name)))
				.Add("scpClipAnimator triggers", () => Triggers(ca, s.clips))
				.Do(a.Float("click", 0.5f), () => s.play.onClick.Invoke())
				.Run(a.Float("seconds", 3.5f), 0.1f)
				.Print();
			Console.WriteLine("scpCharAnimator counted " + Inspector.Get(s.driver, "giAnimations") + " clips in its controller");
			Console.WriteLine("mistake: giMyAnimation " + s.clips.Length + " (out of range) ->");
			Inspector.Set(s.driver, "giMyAnimation", s.clips.Length).vRunAnimation();
			Console.WriteLine("mistake: an Animator without a controller ->");
			Add<scpCharAnimator>("NoController", null);
		}
	}
}
