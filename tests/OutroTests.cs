/*
 * Plays the outro: touching the Outro object shows the outro text, puts the player into the dying
 * state and moves the camera to y = 1500. Each button press then moves it on a step: credits, then
 * a fade to white with the music silenced, then a restart at the platform selection menu. The
 * restart keeps progress, as the 1/7 counter shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OutroTests
{
	[Fact]
	public void TheOutroShowsTheCreditsFadesToWhiteAndRestartsAtTheSelection()
	{
		Play.NewGame();
		Play.Do("touch Coin0", "go 40 0", "touch Outro", "wait 2");
		Outro outro = Play.Find<Outro>("Outro");
		Assert.True(outro.outroText.activeSelf);
		Assert.True(GameProgress.Instance.player.isDying);
		Assert.Equal(1500f, Play.Find<CameraFollow>("Camera").transform.position.y);

		// Two seconds in, Submit moves from the outro text to the credits.
		Play.Do("press Submit", "wait 2");
		Assert.False(outro.outroText.activeSelf);
		Assert.True(outro.creditsText.activeSelf);

		Play.Do("press Fire1", "wait 1");
		Assert.Equal(1f, outro.whiteFadeMat.GetColor("_Color").a);
		Assert.Equal(0f, MusicManager.Instance.gameObject.GetComponents<AudioSource>().Max(s => s.volume));

		// Time.timeScale is back at 1 after the restart.
		Play.Do("wait 0.1");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Play.Find<PlatformSelection>("Menu").selection.activeSelf);
		Assert.False(Play.Find<PlatformSelection>("Menu").title.activeSelf);
		Assert.Equal("1/7", GUIManager.Instance.coinsCounter.text);
	}

	[Fact]
	public void AButtonWithinTheFirstSecondIsIgnored()
	{
		Play.NewGame();
		// Cancel at 0.5 s falls inside the first second, so the outro text stays and the credits
		// never show.
		Play.Do("touch Outro", "wait 0.5", "press Cancel", "wait 1");

		Assert.True(Play.Find<Outro>("Outro").outroText.activeSelf);
		Assert.False(Play.Find<Outro>("Outro").creditsText.activeSelf);
	}
}
