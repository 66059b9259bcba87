using UnityEngine;
using Xunit;

public class SoundTests : EngineTest
{
	[Fact]
	public void SoundManagerPlaysAChannelUntilTheClipEnds()
	{
		Sound("button1", 0.5f);
		SoundManager sm = SoundManager.instance;
		sm.PlayMusic("button1", 0, false);
		Assert.True(sm.IsPlayingOnChannel(0));
		Host.Run(0.6f);
		Assert.False(sm.IsPlayingOnChannel(0));
		sm.PlayMusic("button1", 0, false);
		sm.StopMusicByChannel(0);
		Assert.False(sm.IsPlayingOnChannel(0));
	}
}
