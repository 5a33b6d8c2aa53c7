/*
 * Times the music on the Music object through its AudioSources: a song's Start clip, its Normal
 * and Variation loops, the fade-out and the next song. The tests also cover tag loops on later
 * screens, FadeOutMusic, and how demo mode cuts the song list. Clip names join the song name and
 * the part, such as "SongA" and "Normal".
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MusicTests
{
	static AudioSource[] Sources()
	{
		return Play.Find<MusicManager>("Music").gameObject.GetComponents<AudioSource>();
	}

	//The clip of the louder source.
	static string Heard()
	{
		// Two sources are used, so the louder one is the clip being heard, including during a
		// crossfade.
		return Sources().OrderBy(s => s.volume).Last().clip.name;
	}

	[Fact]
	public void ASongPlaysItsLoopsFadesOutAndTheNextSongStarts()
	{
		//Screen0's only tag is Normal: Start, Normal twice, then Variation, as Normal is playing.
		Play.NewGame();
		Play.Do("wait 1.9");
		// The song name is the Start clip's name with "Start" removed.
		string song = Heard().Replace("Start", string.Empty);
		Assert.Equal(song + "Start", Heard());
		Play.Do("wait 4");
		Assert.Equal(song + "Normal", Heard());
		Assert.Equal(1f, Sources().Max(s => s.volume));
		Play.Do("wait 4");
		Assert.Equal(song + "Normal", Heard());
		Play.Do("wait 3");
		Assert.Equal(song + "Variation", Heard());
		Play.Do("wait 4");
		Assert.Equal(song + "Normal", Heard());

		Play.Do("wait 13");
		// Part way through the fade, the louder source is neither silent nor at full volume.
		Assert.InRange(Sources().Max(s => s.volume), 0.1f, 0.9f);
		Play.Do("wait 4");
		Assert.Equal(0f, Sources().Max(s => s.volume));
		Play.Do("wait 4.5");
		Assert.EndsWith("Start", Heard());
		// The next song starts with its Start clip and is a different song.
		Assert.DoesNotContain(song, Heard());
	}

	[Fact]
	public void AfterNormalALoopOfTheScreensTagsPlays()
	{
		Play.NewGame();
		Play.Do("go 20 0", "wait 12");

		// Screen1's tags are Snakes and Bats, so after Normal the clip is one of those loops from
		// either song.
		Assert.Contains(Heard(), new[] { "SongASnakes", "SongABats", "SongBSnakes", "SongBBats" });
	}

	[Fact]
	public void FadeOutMusicSilencesTheMusicForGood()
	{
		Play.NewGame();
		Play.Do("wait 1");
		MusicManager.Instance.FadeOutMusic();
		Play.Do("wait 1");
		Assert.Equal(0f, Sources().Max(s => s.volume));
		Play.Do("wait 10");
		Assert.Equal(0f, Sources().Max(s => s.volume));
	}

	[Fact]
	public void TheDemoKeepsTheFirstTwoSongs()
	{
		Play.NewGame();
		SceneManager.LoadScene("Game");
		Application.Step();
		MusicManager music = Play.Find<MusicManager>("Music");
		// Song 0 appears twice, so the check also shows that the repeat is dropped.
		MusicManager.Song[] songs = { music.songs[0], music.songs[1], music.songs[0] };
		music.songs = songs;
		music.isDemo = true;
		Application.Step();

		Assert.Equal(new[] { songs[0], songs[1] }, music.songs);
	}
}
