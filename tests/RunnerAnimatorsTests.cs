// Jobs `runner` and `animators` through the scenes the examples build.
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class RunnerAnimatorsTests
{
	[Fact]
	public void PlayerRunsCollectsGoldAndStopsOnTheCrash()
	{
		Host.Reset();
		scpPlayerController pc = RunnerJob.Build(new Args(new[] { "speed=4", "coins=2", "gold=0,3,6,12" }));
		// The race runs from 0.5 s to 2.5 s. Two seconds at speed 4 gives the 8 m checked below,
		// so gold at 3 and 6 is reached and gold at 12 is not. Gold at 0 is touched before the
		// race and stays.
		new EffectsKit.Watch()
			.Do(0.5f, () => kVars.peGameState = kVars.E_GameState.eRaceOn)
			.Do(2.5f, () => kVars.peGameState = kVars.E_GameState.eGameOver)
			.Each(RunnerJob.Contacts(pc.GetComponent<Collider>()))
			.Run(4f, 0.05f);
		Assert.Equal(2, kPlayerCtrlr.pkPlayer.axRacers[0].iCoins); // the 2 saved ones reset by the touch before the race, then 2 collected
		// Only the uncollected gold objects remain in the scene.
		Assert.Equal(new[] { "Gold0", "Gold12" }, Object.FindObjectsOfType<scpGoldController>().Select(g => g.name).OrderBy(n => n));
		Assert.Equal(2, Host.PlayedSounds.Count(s => s.clip.name == "coin"));
		Assert.Equal(8f, pc.transform.position.z, 3); // along its facing, Z
		Assert.Equal("Cab", pc.poPlayerChild.GetComponent<MeshFilter>().sharedMesh.name);
		Assert.Null(GameObject.Find("PlatformX")); // slid off the screen's left edge
		Assert.NotNull(GameObject.Find("PlatformZ"));
	}

	[Fact]
	public void APlatformAtSpeedZeroStaysAndTheFramesGoOn()
	{
		Host.Reset();
		RunnerJob.Build(new Args(new string[0]));
		Transform p = GameObject.Find("PlatformZ").transform;
		p.GetComponent<scpPlaneController>().pfPlaneMovingSpeed = 0f; // left at its default
		Assert.True(System.Threading.Tasks.Task.Run(() => Host.Frames(3, 0.05f)).Wait(5000)); // no endless loop
		Assert.Equal(0f, p.position.z);
	}

	[Fact]
	public void ClipsAreTriggeredAndAWrongIndexIsOnlyLogged()
	{
		Host.Reset();
		// Asks the dancer for clip index 2 after a 1 s delay.
		var s = AnimatorsJob.Build(new Args(new[] { "clip=2", "delay=1" }));
		Animator da = s.driver.GetComponent<Animator>(), ca = s.dancer.GetComponent<Animator>();
		// 1.5 s of frames: the dancer has fired its first triggers, while the driver has none
		// until its button is pressed.
		Host.Frames(15, 0.1f);
		Assert.Equal("Idle,Wave", AnimatorsJob.Triggers(ca, s.clips));
		Assert.Equal("", AnimatorsJob.Triggers(da, s.clips));
		s.play.onClick.Invoke();
		Assert.Equal("Dance", AnimatorsJob.Triggers(da, s.clips));
		Assert.Equal(new[] { WrapMode.Once, WrapMode.Default, WrapMode.Loop }, s.clips.Select(c => c.wrapMode)); // the walker's gbLoop is off
		Host.Frames(6, 0.1f);
		// Six more frames let the dancer reach the third clip.
		Assert.Equal("Idle,Wave,Dance", AnimatorsJob.Triggers(ca, s.clips));
		var logs = new System.Collections.Generic.List<string>();
		Application.logMessageReceived += (text, stack, type) => logs.Add(text);
		// Index 3 is past the three clips. The exception is logged exactly once and not thrown out
		// of the call.
		Inspector.Set(s.driver, "giMyAnimation", 3).vRunAnimation();
		Assert.Contains("IndexOutOfRangeException", Assert.Single(logs));
	}
}
