// Job `animators`: scpCharAnimator (the inspector's clip triggered from a button, looping or, with gbLoop off, once) and scpClipAnimator (clips triggered one after another).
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

		// The scene: a driver (looping) and a walker (gbLoop off) whose clips a button plays, a dancer running its clip list, and the button.
		public static (scpCharAnimator driver, scpCharAnimator walker, scpClipAnimator dancer, Button play, AnimationClip[] clips) Build(Args a)
		{
			AnimationClip[] clips = a.Str("clips", "Idle,Wave,Dance").Split(',').Select(n => new AnimationClip { name = n }).ToArray();
			GameObject d = Animated("Driver", clips);
			var driver = Inspector.Set(d.AddComponent<scpCharAnimator>(), "giMyAnimation", a.Int("clip", 1));
			d.SetActive(true);
			GameObject w = Animated("Walker", clips);
			var walker = Inspector.Set(w.AddComponent<scpCharAnimator>(), "giMyAnimation", a.Int("walker-clip", 0), "gbLoop", false);
			w.SetActive(true);
			GameObject c = Animated("Dancer", clips);
			var dancer = Inspector.Set(c.AddComponent<scpClipAnimator>(), "gascAnimations", clips, "gfDelay_s", a.Float("delay", 1f));
			c.SetActive(true);
			var play = new GameObject("PlayButton").AddComponent<Button>();
			play.onClick.AddListener(driver.vRunAnimation);
			play.onClick.AddListener(walker.vRunAnimation);
			return (driver, walker, dancer, play, clips);
		}

		[Job("animators")]
		static void Run(Args a)
		{
			var s = Build(a);
			Animator da = s.driver.GetComponent<Animator>(), wa = s.walker.GetComponent<Animator>(), ca = s.dancer.GetComponent<Animator>();
			new Watch()
				.Add("scpCharAnimator Driver/Walker triggers", () => Triggers(da, s.clips) + "/" + Triggers(wa, s.clips) + " loops:" + string.Join(",", s.clips.Where(c => c.wrapMode == WrapMode.Loop).Select(c => c.name)) + " once:" + string.Join(",", s.clips.Where(c => c.wrapMode == WrapMode.Once).Select(c => c.name)))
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
