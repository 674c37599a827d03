// Job `ui-effects` through the scene the example builds, then the MEC Timing rules the effects rest on (waits, kills, errors).
using System.Collections.Generic;
using System.Linq;
using Example;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.EffectsKit;

public class UiEffectsTests
{
	/// <summary>
	/// Makes two new objects on each call, so each test blinks its own targets.
	/// </summary>
	static Transform[] Arrows() { return new[] { new GameObject("A1").transform, new GameObject("A2").transform }; }

	[Fact]
	public void EffectsRunOverFrames()
	{
		Host.Reset();
		var logs = new List<string>();
		Application.logMessageReceived += (text, stack, type) => logs.Add(text);
		Transform root = UiEffectsJob.Build(new Args(new[] { "delay=0.5", "visible=true", "sides=110011" }));
		GameObject F(string n) { return root.Find(n)?.gameObject; }
		// 11 frames of 0.1 bring t to 1.1 before the popup is clicked and Tip is disabled. Ten
		// more frames reach 2.1.
		Host.Frames(11, 0.1f);
		F("Popup").GetComponent<Button>().onClick.Invoke();
		F("Tip").SetActive(false);
		Host.Frames(10, 0.1f); // t = 2.1
		Assert.Equal(new Vector3(1.5f, 1.5f, 1f), F("ReScale").transform.localScale);
		Assert.Equal(Color.red, F("ReScale").GetComponent<Image>().color);
		Assert.Equal(new[] { true, true, false }, new[] { F("Star0").activeSelf, F("Star1").activeSelf, F("Star2").activeSelf });
		Assert.Equal("G", F("Text0").GetComponent<Text>().text);
		Assert.False(F("Popup").activeSelf);
		// The handler stores each logged text, so the message from the disabled Tip can be found
		// among them.
		Assert.Contains("Tipscript was disabled", logs);
		Assert.Equal(108, GameObject.Find("LabelText").GetComponent<TextMesh>().fontSize);
		// The sides digits map in order to Up, Down, Left, Right, Forward and Back, where 1 means
		// shown and 0 hidden.
		Assert.Equal(new[] { true, true, false, false, true, true }, new[] { "Up", "Down", "Left", "Right", "Forward", "Back" }.Select(s => GameObject.Find("Box").transform.Find(s).gameObject.activeSelf));
		Host.Frames(40, 0.1f); // t = 6.1
		Assert.True(F("Arrow1").activeSelf);
		Assert.Equal(Vector3.one, F("ReScale").transform.localScale);
		Assert.Null(GameObject.Find("Toast"));
		Assert.Null(F("Ring"));
		Assert.Null(F("Text0"));
		Assert.Equal(10, Host.PlayedSounds.Count);
	}

	[Fact]
	public void WaitsFollowGameTimeAndTheFirstStepRunsAtOnce()
	{
		Host.Reset();
		Transform[] arrows = Arrows();
		// Blinks two arrows with a 1 s delay. At 0.5 s arrow 0 is already shown, at 0.9 s arrow 1
		// is shown, and at 1.1 s arrow 1 is hidden again.
		Add<scpBlinking>("Blink", null, "gatObjs", arrows, "gbVisible", true, "gfDelay_s", 1f, "giNum", 2);
		Host.Step(0.5f);
		Assert.True(arrows[0].gameObject.activeSelf); // count 0 shown in the frame it started
		Host.Step(0.4f);
		Assert.True(arrows[1].gameObject.activeSelf);
		Host.Step(0.2f);
		Assert.False(arrows[1].gameObject.activeSelf); // 1 s after the start
		// With timeScale 0, 2 s of frames pass without ending any wait. Only the next full second
		// of game time ends the blink.
		Time.timeScale = 0f;
		Host.Frames(20, 0.1f);
		Assert.False(arrows[0].gameObject.activeSelf); // paused game time: no wait ends
		Time.timeScale = 1f;
		Host.Step(1f);
		Assert.True(arrows[0].gameObject.activeSelf); // ended on gbVisible
	}

	[Fact]
	public void KillsStopByTagByLayerAndTagOrAll()
	{
		Host.Reset();
		Transform[] arrows = Arrows();
		Add<scpBlinking>("Blink", null, "gatObjs", arrows, "gfDelay_s", 1f, "giNum", 9);
		var first = Add<scpAutoReScale>("First", null, "gv3LocalScale", Vector3.zero, "gfDelay_s", 1f, "giNum", 9);
		var second = Add<scpAutoReScale>("Second", null, "gv3LocalScale", Vector3.zero, "gfDelay_s", 1f, "giNum", 9);
		// 21 frames put t at 2.1, so both rescalers are running.
		Host.Frames(21, 0.1f); // both rescalers started at 2 s, showing the alternate scale
		// Killing by the first object's instance ID plus tag stops only its coroutine and returns
		// 1. The tag-only call then stops the one that is left.
		Assert.Equal(1, Timing.KillCoroutines(first.gameObject.GetInstanceID(), "CrAScale"));
		Host.Frames(10, 0.1f);
		Assert.Equal(Vector3.zero, first.transform.localScale);
		Assert.Equal(Vector3.one, second.transform.localScale);
		Assert.Equal(1, Timing.KillCoroutines("CrAScale"));
		Host.Frames(10, 0.1f);
		Assert.Equal(Vector3.one, second.transform.localScale);
		bool shown = arrows[0].gameObject.activeSelf;
		// vKillCoroutines stops the blink, so the arrow keeps its state through 3 s of frames.
		kVars.vKillCoroutines();
		Host.Frames(30, 0.1f);
		Assert.Equal(shown, arrows[0].gameObject.activeSelf);
	}

	[Fact]
	public void AFailingCoroutineIsLoggedAndTheOthersGoOn()
	{
		Host.Reset();
		var errors = new List<string>();
		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
		Transform[] arrows = Arrows();
		Add<scpBlinking>("Blink", null, "gatObjs", arrows, "gfDelay_s", 1f, "giNum", 9);
		// The null entry in the element list makes the burst coroutine throw. Exactly one error is
		// logged, and the blink still reaches count 3 at 3.3 s.
		Add<scpAutoDestroyImg>("Burst", null, "gauirtElements", new RectTransform[] { null }, "gfDelay_s", 0.2f);
		Host.Frames(23, 0.1f);
		Assert.Single(errors);
		Assert.Contains("NullReferenceException", errors[0]);
		Host.Frames(10, 0.1f);
		Assert.False(arrows[0].gameObject.activeSelf); // count 3 at 3 s
	}
}
