// Jobs `sound`, `score`, `console`: the sound manager, score keeping and the debug console through the scenes the example builds.
using System.Linq;
using calraNix;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SoundScoreConsoleTests
{
	[Fact]
	public void MusicTogglesAndMuteIsRememberedAcrossScenes()
	{
		Host.Reset();
		scpSoundManager m = SoundJob.Build(new Args(new string[0]));
		AudioSource s = m.GetComponent<AudioSource>();
		m.vPlayMusic(m.pkBackground);
		Assert.True(s.isPlaying && s.loop);
		MenusKit.Click("BtMusic");
		// The music button stops the music, and pressing it again resumes it.
		Assert.False(s.isPlaying);
		MenusKit.Click("BtMusic");
		Assert.True(s.isPlaying);
		MenusKit.Click("BtMute");
		MenusKit.Click("BtMusic");
		SceneManager.LoadScene("Main");
		Host.Frames(2);
		m = Singleton<scpSoundManager>.Instance;
		m.vPlayMusic(m.pkBackground);
		// The loaded scene brings a new singleton. It keeps the remembered mute, and the music
		// stays off after it was switched off before the load.
		Assert.Equal((true, false), (m.GetComponent<AudioSource>().mute, m.GetComponent<AudioSource>().isPlaying));
	}

	[Fact]
	public void OverlappingSoundsShareTheVolumeUpToTheLimit()
	{
		Host.Reset();
		scpSoundManager m = SoundJob.Build(new Args(new[] { "max-sounds=3", "clip=1" }));
		for (int i = 0; i < 4; i++) m.vPlaySound(m.pkCoin);
		// The fourth sound is not played once three overlap: volumes split as 1, 1/2 and 1/3.
		Assert.Equal(new[] { 1f, 0.5f, 1f / 3f }, Host.PlayedSounds.Select(p => p.volume));
		Host.Frames(43);	// 70% of the 1 s clip frees the slots
		m.vPlaySound(m.pkCoin);
		// With the slots freed, a new sound plays at full volume again.
		Assert.Equal(1f, Host.PlayedSounds.Last().volume);
	}

	[Fact]
	public void PlayerPassesScoreAndRaiseTheSavedBest()
	{
		Host.Reset();
		scpScoreManager m = ScoreJob.Build(new Args(new[] { "best=3" }));
		for (int i = 0; i < 5; i++) ScoreJob.Pass("Player");
		ScoreJob.Pass("Rock");
		// Only objects named Player score. Five passes raise the saved best of 3 to 5.
		Assert.Equal((5, 5, true), (m.piScore, m.piHighScore, m.pbHasNewHighScore));
		m.vReset();
		// Reset clears the score but keeps the best.
		Assert.Equal((0, 5), (m.piScore, m.piHighScore));
	}

	[Fact]
	public void ScoreBelowTheBestLeavesIt()
	{
		Host.Reset();
		scpScoreManager m = ScoreJob.Build(new Args(new[] { "best=10" }));
		for (int i = 0; i < 3; i++) ScoreJob.Pass("Player");
		m.vReset();
		// Three points stay below the best of 10, so no new high score is flagged.
		Assert.Equal((0, 10, false), (m.piScore, m.piHighScore, m.pbHasNewHighScore));
	}

	[Fact]
	public void ConsoleCapturesLogsAndItsWindowCopiesAndSwapsQuality()
	{
		Host.Reset();
		ConsoleJob.Build(new Args(new[] { "fps=false" }));
		Debug.Log("a");
		Debug.Log("a");
		Debug.LogWarning("b");
		Host.SetKey(KeyCode.Tab, true);
		Host.SetKey(KeyCode.Backspace, true);
		// Draws the console window and presses Copy and -Q.
		string drawn = ConsoleJob.Gui("Copy", "-Q");
		Assert.Contains("Label:a | Label:b | Button:Clear", drawn);	// repeats collapsed
		// The clipboard keeps every log line, including the repeat that the window collapses.
		Assert.Equal("a\na\nb\n", Host.GuiClipboard);
		Assert.Equal(4, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void AutoQualityFollowsTheMeasuredFps()
	{
		Host.Reset();
		scpConsoleGame c = ConsoleJob.Build(new Args(new[] { "min-fps=60" }));
		Host.Frames(160, 1f / 30f);	// 5 s drawn at 30 frames a second: 30 is below 60
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		Inspector.Set(c, "giMinFPS", 20);	// 30 is above 1.2 x 20
		Host.Frames(160, 1f / 30f);
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		c.pbShow = true;
		ConsoleJob.Gui("FPSMin");
		// With the window shown, the FPSMin control sets the target frame rate to 30.
		Assert.Equal(30, Application.targetFrameRate);
	}
}
