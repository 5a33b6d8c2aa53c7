/*
 * Plays songs built from tagged loops on two AudioSources that run in step, so the next loop can
 * be crossfaded in at the same playback position. Start shuffles the song order into shuffleList,
 * starts at a random point in it, and launches UpdateMusic. UpdateMusic runs until stopped: it
 * counts song time, repeats or switches loops near each clip's end, and after a song's length
 * fades out, pauses and plays the next shuffled song. Other code steers which loops come next by
 * writing currentTags. FadeOutMusic stops every coroutine here, including UpdateMusic. Timing uses
 * unscaled time, so music still advances when the time scale is near zero.
 */
using UnityEngine;
using System.Collections;

public class MusicManager : MonoBehaviour
{
	[System.Serializable]
	public class Loop
	{
		public MusicTag tag;
		public AudioClip clip;
		public int loopRepeats = 1;
	};

	[System.Serializable]
	public class Song
	{
		public float length;
		public Loop[] loops;
	};

	public enum MusicTag
	{
		Start,
		Normal,
		Variation,
		Snakes,
		Scorpions,
		Spikes,
		Bats,
		Arrows,
		Platforms
	};


	/// <summary>
	/// Set in Awake, so the last instance to awake is the one returned.
	/// </summary>
	private static MusicManager instance;
	public static MusicManager Instance { get { return instance; } }
	
	public bool isDemo = false;		
	public Song[] songs;
	/// <summary>
	/// Pool from which each loop transition draws a tag at random; Awake replaces any inspector
	/// value with one element holding Start, the enum's default value.
	/// </summary>
	public MusicTag[] currentTags;

	protected AudioSource[] audioSrcs;
	/// <summary>
	/// Index (0 or 1) of the audible source; the other is always (activeAudioSrc + 1) % 2.
	/// </summary>
	protected int activeAudioSrc;

	protected int currentSongIndex;
	protected float currentSongTime;
	public float songFadeInTime = 3f;
	public float songFadeOutTime = 5f;
	public float pauseBetweenSongsTime = 5f;

	protected MusicTag currentTag;
	protected MusicTag oldTag;
	/// <summary>
	/// How many times the current loop has played, compared against its loopRepeats.
	/// </summary>
	protected int currentRepeats;

	protected int shuffleIndex;
	protected int[] shuffleList;
	
	void Awake()
	{
		instance = this;

		currentTags = new MusicTag[1];
	}
	
	void Start()
	{
		audioSrcs = new AudioSource[2];
		audioSrcs[0] = GetComponent<AudioSource>();
		// The second source is created at runtime and copies the first one's mixer group, so both
		// sources share the same routing.
		audioSrcs[1] = gameObject.AddComponent<AudioSource>();
		audioSrcs[1].playOnAwake = false;
		audioSrcs[1].loop = true;
		audioSrcs[1].outputAudioMixerGroup = audioSrcs[0].outputAudioMixerGroup;
		
		if (isDemo)
			songs = new Song[] { songs[0], songs[1] }; // For Demo, only take first two songs

		ShuffleSongs();

		// Random starting point in the shuffled order; later songs step forward from here and wrap
		// around.
		shuffleIndex = Random.Range(0, songs.Length);
		PlaySong(shuffleList[shuffleIndex]);

		StartCoroutine(UpdateMusic());		
	}

	protected void ShuffleSongs()
	{
		System.Collections.Generic.List<int> indexList = new System.Collections.Generic.List<int>();
		shuffleList = new int[songs.Length];
		for (int i = 0; i < songs.Length; i++) indexList.Add(i);

		int randomIndex;
		// Draws indices without replacement, so each song appears exactly once; with 3 songs the
		// result could be 2, 0, 1.
		for (int i = 0; i < songs.Length; i++)
		{
			randomIndex = Random.Range(0, indexList.Count);
			shuffleList[i] = indexList[randomIndex];
			indexList.RemoveAt(randomIndex);
		}
	}

	/// <summary>
	/// Returns the first loop with the tag, otherwise the last Normal loop seen, otherwise null;
	/// callers read .clip straight away.
	/// </summary>
	protected Loop FindLoop(int songIndex, MusicTag tag)
	{
		Loop defaultLoop = null;
		foreach (var loop in songs[songIndex].loops)
		{
			if (loop.tag == tag)
				return loop; // return loop corresponding to tag

			if (loop.tag == MusicTag.Normal)
				defaultLoop = loop; // default to normal music
		}

		return defaultLoop;
	}

	protected void PlaySong(int songIndex)
	{
		currentSongIndex = songIndex;
		currentSongTime = 0f;
		currentTag = MusicTag.Start;
		oldTag = currentTag;
		currentRepeats = 1;
		activeAudioSrc = 0;

		// Both clips start together at time 0, so the silent Normal loop stays aligned with the
		// audible Start loop.
		audioSrcs[0].clip = FindLoop(currentSongIndex, MusicTag.Start).clip;
		audioSrcs[1].clip = FindLoop(currentSongIndex, MusicTag.Normal).clip;

		audioSrcs[0].volume = 1f; // go-to volume
		audioSrcs[1].volume = 0f;

		audioSrcs[0].time = 0f;
		audioSrcs[1].time = 0f;

		audioSrcs[0].Play();
		audioSrcs[1].Play();

		StartCoroutine(FadeInSong());
	}

	IEnumerator FadeInSong()
	{
		float currentFadeTime = 0f;
		while (currentFadeTime < songFadeInTime)
		{
			currentFadeTime += Time.unscaledDeltaTime;
			audioSrcs[activeAudioSrc].volume = currentFadeTime / songFadeInTime;
			yield return null;
		}
		audioSrcs[activeAudioSrc].volume = 1f;
	}

	public void FadeOutMusic()
	{
		StopAllCoroutines();
		StartCoroutine(FadeOutSong());
	}

	IEnumerator FadeOutSong()
	{
		float currentFadeTime = 0f;
		audioSrcs[(activeAudioSrc + 1) % 2].volume = 0f;

		while (currentFadeTime < 0.8f) // quick fade out for pausing
		{
			currentFadeTime += Time.unscaledDeltaTime;
			// Linear fade over 0.8 s; at 0.4 s the volume is (0.8 - 0.4) / 0.8 = 0.5.
			audioSrcs[activeAudioSrc].volume = Mathf.Clamp01(0.8f - currentFadeTime) / 0.8f;

			yield return null;
		}
		audioSrcs[activeAudioSrc].volume = 0f;
	}
	
	IEnumerator UpdateMusic()
	{
		while (true)
		{
			// The last 10% of the clip is the decision window; for a 10 s clip it starts at 9 s.
			if (audioSrcs[activeAudioSrc].time < audioSrcs[activeAudioSrc].clip.length * 0.9f) // not near the end of song
			{
				
				currentSongTime += Time.unscaledDeltaTime;
				yield return null;
			}

			else if (currentSongTime < songs[currentSongIndex].length) // one loop before end
			{
				// Repeat: stay on the same loop and wait until playback falls back under the 90%
				// mark, so this branch runs once per pass.
				if (currentRepeats < FindLoop(currentSongIndex, currentTag).loopRepeats)
				{
					// Add to repeat
					currentRepeats++;

					while (audioSrcs[activeAudioSrc].time >= audioSrcs[activeAudioSrc].clip.length * 0.9f)
					{
						currentSongTime += Time.unscaledDeltaTime;
						yield return null;
					}
				}

				else
				{
					// Handle transition means changing the music tag
					currentRepeats = 1;
					oldTag = currentTag;
					// A loop after Start is always Normal, and drawing the same tag twice switches
					// to Normal or, from Normal, to Variation.
					currentTag = currentTags[Random.Range(0, currentTags.Length)];
					if (oldTag == MusicTag.Start) // guarentee normal
						currentTag = MusicTag.Normal;
					else if (oldTag == currentTag) // bias towards normal per current tag
					{
						if (oldTag == MusicTag.Normal)
							currentTag = MusicTag.Variation;
						else
							currentTag = MusicTag.Normal;
					}

					activeAudioSrc = (activeAudioSrc + 1) % 2;

					audioSrcs[activeAudioSrc].clip = FindLoop(currentSongIndex, currentTag).clip;
					audioSrcs[activeAudioSrc].Play();
					// The new clip starts at the old source's position, so both loops stay in
					// time.
					audioSrcs[activeAudioSrc].time = audioSrcs[(activeAudioSrc + 1) % 2].time;

					while (audioSrcs[activeAudioSrc].time >= audioSrcs[activeAudioSrc].clip.length * 0.9f)
					{
						currentSongTime += Time.unscaledDeltaTime;

						// The old volume is the remaining clip time times 10, so with 0.05 s left
						// the old source plays at 0.5 and the new one at 0.5.
						audioSrcs[(activeAudioSrc + 1) % 2].volume = (audioSrcs[activeAudioSrc].clip.length - audioSrcs[activeAudioSrc].time) * 10f; // 10 = 1 per 0.1 seconds

						// Once the song length is reached, the new loop stays silent and the song
						// ends on the old loop.
						if (currentSongTime >= songs[currentSongIndex].length)
						{
							// Ending song, add volume to old
							audioSrcs[activeAudioSrc].volume = 0f;
						}
						else // mid song, set both volumes
							audioSrcs[activeAudioSrc].volume = 1f - audioSrcs[(activeAudioSrc + 1) % 2].volume;

						yield return null;
					}

					audioSrcs[(activeAudioSrc + 1) % 2].volume = 0f;
					audioSrcs[activeAudioSrc].volume = 1f;
				}
			}

			else // End of all loops
			{
				float currentFadeTime = 0f;
				while (currentFadeTime < songFadeOutTime)
				{
					currentFadeTime += Time.unscaledDeltaTime;
					// With a 5 s fade-out, the volume is 0.6 after 2 s.
					audioSrcs[activeAudioSrc].volume = (songFadeOutTime - currentFadeTime) / songFadeOutTime;
					yield return null;
				}

				audioSrcs[(activeAudioSrc + 1) % 2].volume = 0f;
				audioSrcs[activeAudioSrc].volume = 0f;

				yield return new WaitForSeconds(pauseBetweenSongsTime);

				// Wraps to the start, replaying the same shuffled order.
				shuffleIndex = (shuffleIndex + 1) % songs.Length;

				PlaySong(shuffleList[shuffleIndex]);
			}
		}
	}
}
