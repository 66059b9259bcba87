/*
 * Checks SoundManager's four-channel playback and the small scripts that drive it. It registers
 * placeholder clips of set lengths, advances the host clock and reads which clip each channel is
 * playing. Clip(i) gives the name on channel i, or null while that channel is stopped or paused,
 * and All() collects channels 0 to 3 in order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : CardTest
{
	static string[] All() => Enumerable.Range(0, 4).Select(Clip).ToArray();

	[Fact]
	public void SoundManagerPlaysAChannelUntilTheClipEnds()
	{
		Sound("button1", 0.5f);
		SoundManager sm = SoundManager.instance;
		sm.PlayMusic("button1", 0, false);
		Assert.True(sm.IsPlayingOnChannel(0));
		// The 0.5 s clip has ended by 0.6 s, which frees the channel without any stop call.
		Host.Run(0.6f);
		Assert.False(sm.IsPlayingOnChannel(0));
		sm.PlayMusic("button1", 0, false);
		sm.StopMusicByChannel(0);
		Assert.False(sm.IsPlayingOnChannel(0));
	}

	[Fact]
	public void SoundManagerIsOneInstanceKeptAcrossLevels()
	{
		SoundManager sm = SoundManager.instance;
		// Asking for the instance builds the manager with four AudioSource children, one per
		// channel.
		Assert.Equal(4, sm.GetComponentsInChildren<AudioSource>().Length);
		SoundManager second = new GameObject("second").AddComponent<SoundManager>();
		// A second manager is destroyed once a frame runs, and the first survives loading another
		// level.
		Host.Step();
		Assert.True(second == null);
		Application.LoadLevel("AR");
		Assert.Same(sm, SoundManager.instance);
	}

	[Fact]
	public void BackgroundSoundWakingBeforeTheScenesSoundManagerStillPlays()
	{
		Sound("BackgroundMusic");
		GameObject scene = new GameObject("scene");
		// The object starts inactive, so both components wake together on SetActive.
		// BackgroundSound, added first, must still reach channel 1 through the manager added after
		// it.
		scene.SetActive(false);
		scene.AddComponent<BackgroundSound>();
		SoundManager sm = scene.AddComponent<SoundManager>();
		scene.SetActive(true);
		Assert.Equal(("BackgroundMusic", 4), (Clip(1), scene.GetComponentsInChildren<AudioSource>().Length));
		Application.LoadLevel("AR");
		Assert.Same(sm, SoundManager.instance);
	}

	[Fact]
	public void SoundManagerIgnoresBusyChannelsKeepsVolumeStopsPausesAndReplays()
	{
		AudioClip a = Sound("a"), b = Sound("b");
		SoundManager sm = SoundManager.instance;
		for (int i = 0; i < 4; i++)
			sm.PlayMusic(i % 2 == 0 ? "a" : "b", i, true);
		// Channel 0 is busy looping a, so all three requests are ignored (by name, by clip and
		// with a volume), and its volume stays 1.
		sm.PlayMusic("b", 0, false);
		sm.PlayMusic(b, 0, false);
		sm.PlayMusic("b", 0, false, 0.5f);
		Assert.Equal(new[] { "a", "b", "a", "b" }, All());
		Assert.Equal(1f, Ch(0).volume);
		// Stopping by clip frees every channel playing a.
		sm.StopMusicByAudioClip(a);
		Assert.Equal(new[] { null, "b", null, "b" }, All());
		// The 0.2 volume set here stays on channel 0 through the stop and the later looping b,
		// which passes no volume.
		sm.PlayMusic("a", 0, false, 0.2f);
		sm.StopMusicByChannel(0);
		sm.PlayMusic("b", 0, true);
		sm.PlayMusic(a, 2, false);
		Assert.Equal(new[] { "b", "b", "a", "b" }, All());
		Assert.Equal(0.2f, Ch(0).volume);
		sm.PauseMusicByChannel(1);
		Assert.Null(Clip(1));
		sm.ReplayMusicByChannel(1);
		Assert.Equal("b", Clip(1));
		// Clip a lasts 1 s. It plays 0.5 s, is paused for 0.2 s, then plays 0.4 s more, reaching
		// 0.9 s and still playing; the last 0.2 s ends it, so paused time does not count.
		Host.Run(0.5f);
		sm.PauseMusicByChannel(2);
		Host.Run(0.2f);
		Assert.Null(Clip(2));
		sm.ReplayMusicByChannel(2);
		Host.Run(0.4f);
		Assert.Equal("a", Clip(2));
		Host.Run(0.2f);
		Assert.Null(Clip(2));
	}

	[Fact]
	public void LoadingBackgroundAndButtonSoundsUseTheirChannels()
	{
		Sound("LoadingMusic");
		Sound("BackgroundMusic");
		Sound("button1", 0.5f);
		Sound("scroll");
		new GameObject("loading").AddComponent<LoadingSound>();
		// LoadingSound starts its looping music on channel 1 only once a frame runs, whereas
		// BackgroundSound below does so as soon as it is added.
		Host.Step();
		Assert.Equal(("LoadingMusic", true), (Clip(1), Ch(1).loop));
		SoundManager.instance.StopMusicByChannel(1);
		new GameObject("menu").AddComponent<BackgroundSound>();
		Assert.Equal(("BackgroundMusic", true), (Clip(1), Ch(1).loop));
		ButtonSoundController btn = new GameObject("btn").AddComponent<ButtonSoundController>();
		btn.PlayButtonMusic();
		Host.Run(0.3f);
		btn.PlayButtonMusic();
		btn.PlayScrollMusic();
		Host.Run(0.3f);
		// By 0.6 s the first 0.5 s press would be over, so button1 there comes from the second
		// press. The scroll request made right after that press did not take the channel.
		Assert.Equal("button1", Clip(0));
		Host.Run(0.3f);
		btn.PlayScrollMusic();
		Assert.Equal("scroll", Clip(0));
	}

	[Fact]
	public void EffectMonkeyAndStopSoundsClearTheChannels()
	{
		Sound("Dub/track2");
		Sound("Effect/E2");
		Sound("Dub/Dub0");
		Sound("a");
		SoundManager sm = SoundManager.instance;
		for (int i = 0; i < 4; i++)
			sm.PlayMusic("a", i, true);
		MySoundController c = new GameObject("c").AddComponent<MySoundController>();
		// The effect clears channels 0 and 1, puts the dub track on 2 and loops the effect on 3.
		c.PlayEffectMusic(2);
		Assert.Equal(new[] { null, null, "Dub/track2", "Effect/E2" }, All());
		Assert.True(Ch(3).loop);
		// The monkey sound takes channel 2 and silences channel 3.
		c.PlayMonkeyComeSound();
		Assert.Equal(new[] { null, null, "Dub/Dub0", null }, All());
		c.StopMusic();
		Assert.Equal(new string[4], All());
		for (int i = 0; i < 4; i++)
			sm.PlayMusic("a", i, true);
		new GameObject("s").AddComponent<StopMusic>().StopAllSound();
		Assert.Equal(new string[4], All());
	}

	/// <summary>
	/// A saved card (PlayerPrefs key set to 1) plays at volume 0.2; an unsaved one plays at 1.
	/// </summary>
	[Theory, InlineData(true, 0.2f), InlineData(false, 1f)]
	public void ColoringCardSoundPlaysStartThenRepeatsTheCardTrackUntilStopped(bool saved, float volume)
	{
		Sound("ColoringCard/start");
		Sound("ColoringCard/tiger");
		Sound("a");
		ShareObject.trackingLastName = "tiger";
		if (saved)
			PlayerPrefs.SetInt("tiger", 1);
		SoundManager.instance.PlayMusic("a", 3, true);
		ColoringCardSoundControl c = new GameObject("card").AddComponent<ColoringCardSoundControl>();
		// The start clip goes on channel 2 and stops what channel 3 was looping.
		c.PlayCurrentCardStartMusic("tiger");
		Assert.Equal(("ColoringCard/start", volume, null), (Clip(2), Ch(2).volume, Clip(3)));
		// Once the 1 s start clip ends, the card track takes channel 3 at the same volume. It is
		// still playing at 2.6 s, past its own 1 s length, so it repeats until stopped.
		Host.Run(1.1f);
		Assert.Equal((null, "ColoringCard/tiger", volume), (Clip(2), Clip(3), Ch(3).volume));
		Host.Run(1.5f);
		Assert.Equal("ColoringCard/tiger", Clip(3));
		c.StopCurrentCardStartMusic();
		Host.Run(1.5f);
		Assert.Null(Clip(3));
	}
}
