using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Builds the "Game" scene: its objects with their inspector values, as the editor would have saved
/// them. Three level screens of 20 by 12 side by side; level objects are children of their screen.
/// </summary>
public static class GameScene
{
	public static void Build()
	{
		//Progress, achievements and the player.
		GameProgress progress = Make("Progress", 0, 0).AddComponent<GameProgress>();
		Make("Achievements", 0, 0).AddComponent<Achievements>();
		GameObject playerObject = Make("Player", 0, -4);
		playerObject.tag = "Player";
		playerObject.AddComponent<Collider2D>();
		progress.player = playerObject.AddComponent<Player>();
		CameraFollow camera = Make("Camera", 0, 0).AddComponent<CameraFollow>();

		//GUI: counters and the world map, one cell of 8 by 5 per screen.
		GUIManager gui = Make("GUI", 0, 0).AddComponent<GUIManager>();
		gui.coinsCounter = Make("CoinsCounter", 0, 0, gui.gameObject).AddComponent<Text>();
		gui.gemsCounter = Make("GemsCounter", 0, 0, gui.gameObject).AddComponent<Text>();
		gui.bulletsCounter = Make("BulletsCounter", 0, 0, gui.gameObject).AddComponent<Text>();
		gui.audioMixer = new AudioMixer();
		GameObject map = Make("Map", 100, 100, gui.gameObject);
		gui.completedIconsContainer = Make("CompletedIcons", 100, 100, map);
		gui.playerIcon = Make("PlayerIcon", 100, 100, map).AddComponent<Image>();
		GameObject completedIcon = Make("CompletedIcon", 0, 0, map);
		completedIcon.AddComponent<Image>();
		completedIcon.SetActive(false);

		//Level screens.
		LevelScreen[] screens = new LevelScreen[3];
		for (int i = 0; i < screens.Length; i++)
		{
			screens[i] = Make("Screen" + i, 20 * i, 0).AddComponent<LevelScreen>();
			GameObject fog = Make("Fog" + i, 100 + 8 * i, 100, map);
			fog.AddComponent<Image>();
			screens[i].minimapCellFog = fog;
			screens[i].completedIcon = completedIcon;
			screens[i].extraCollectibles = new Collectible[0];
		}
		screens[0].musicTags = new MusicManager.MusicTag[] { MusicManager.MusicTag.Normal };
		screens[1].musicTags = new MusicManager.MusicTag[] { MusicManager.MusicTag.Snakes, MusicManager.MusicTag.Bats };
		screens[2].musicTags = new MusicManager.MusicTag[] { MusicManager.MusicTag.Spikes, MusicManager.MusicTag.Arrows };

		//Screen 0: two coins, a pot with a coin, ammo, a checkpoint, an enemy.
		Make("Coin0", -6, -4, screens[0].gameObject).AddComponent<Coin>().coinId = 0;
		Make("Coin1", -3, -4, screens[0].gameObject).AddComponent<Coin>().coinId = 1;
		Pot pot = Make("Pot", -8, -4, screens[0].gameObject).AddComponent<Pot>();
		pot.potId = 0;
		pot.holdsCoin = true;
		Make("Ammo", 0, -4, screens[0].gameObject).AddComponent<Bullets>();
		Make("Checkpoint", 3, -4, screens[0].gameObject).AddComponent<RespawnPoint>();
		Make("Enemy", 6, -4, screens[0].gameObject).AddComponent<Damager>();

		//Screen 1: two coins, a chest with a coin, a wall, a plate, a moving platform, the amulet.
		Make("Coin2", 14, -4, screens[1].gameObject).AddComponent<Coin>().coinId = 2;
		Make("Coin3", 17, -4, screens[1].gameObject).AddComponent<Coin>().coinId = 3;
		Make("CoinChest", 20, -4, screens[1].gameObject).AddComponent<Chest>().chestId = 0;
		Make("Wall", 23, -4, screens[1].gameObject).AddComponent<Destructible>().destructibleId = 0;
		Make("Plate", 26, -4, screens[1].gameObject).AddComponent<PressurePlate>().plateId = 0;
		Make("Platform", 18, 2, screens[1].gameObject).AddComponent<Respawnable>();
		Make("Amulet", 24, 2, screens[1].gameObject).AddComponent<Amulet>().amuletId = 0;

		//Screen 2: a coin, the gem chest (with its icon in the map), a key, the guardian, the outro.
		Make("Coin4", 34, -4, screens[2].gameObject).AddComponent<Coin>().coinId = 4;
		Chest gemChest = Make("GemChest", 37, -4, screens[2].gameObject).AddComponent<Chest>();
		gemChest.chestId = 1;
		gemChest.holdsGem = true;
		screens[2].chest = gemChest;
		screens[2].chestIcon = Make("ChestIcon", 119, 101, map);
		screens[2].extraCollectibles = new Collectible[] { Make("Key", 40, -4, screens[2].gameObject).AddComponent<Collectible>() };
		Guardian guardian = Make("Guardian", 44, -4, screens[2].gameObject).AddComponent<Guardian>();
		guardian.guardianId = 0;
		guardian.coinsNeeded = 5;
		guardian.gemsNeeded = 1;

		//Music: two songs of tagged loops.
		GameObject music = Make("Music", 0, 0);
		music.AddComponent<AudioSource>().loop = true;
		MusicManager musicManager = music.AddComponent<MusicManager>();
		musicManager.songs = new MusicManager.Song[]
		{
			Song("SongA"),
			Song("SongB"),
		};

		//Start menu.
		PlatformSelection menu = Make("Menu", 0, 0).AddComponent<PlatformSelection>();
		menu.title = Make("Title", 0, 0, menu.gameObject);
		menu.selection = Make("Selection", 0, 0, menu.gameObject);
		menu.selection.SetActive(false);

		//Outro trigger at the far end of the last screen.
		GameObject outroObject = Make("Outro", 48, -4, screens[2].gameObject);
		outroObject.AddComponent<AudioSource>();
		Outro outro = outroObject.AddComponent<Outro>();
		outro.playerCamera = camera;
		outro.outroCanvas = Make("OutroCanvas", 0, 0, gui.gameObject);
		outro.outroText = Make("OutroText", 0, 0, outro.outroCanvas);
		outro.creditsText = Make("CreditsText", 0, 0, outro.outroCanvas);
		outro.whiteFade = Make("WhiteFade", 0, 0, outro.outroCanvas);
		outro.outroCanvas.SetActive(false);
		outro.outroText.SetActive(false);
		outro.creditsText.SetActive(false);
		outro.whiteFade.SetActive(false);
		outro.whiteFadeMat = new Material();
		outro.outroSound = Clip("OutroSound", 2);
		outro.creditsSound = Clip("CreditsSound", 2);
		outro.whiteSound = Clip("WhiteSound", 2);
	}

	static GameObject Make(string name, float x, float y, GameObject parent = null)
	{
		GameObject made = new GameObject(name);
		made.transform.position = new Vector3(x, y, 0);
		if (parent != null)
		{
			made.transform.SetParent(parent.transform);
		}
		return made;
	}

	static AudioClip Clip(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);
	}

	//A song of 4 second loops: Start, Normal (played twice), Variation and one for each screen's tags.
	static MusicManager.Song Song(string name)
	{
		MusicManager.MusicTag[] tags = { MusicManager.MusicTag.Start, MusicManager.MusicTag.Normal, MusicManager.MusicTag.Variation,
			MusicManager.MusicTag.Snakes, MusicManager.MusicTag.Bats, MusicManager.MusicTag.Spikes, MusicManager.MusicTag.Arrows };
		MusicManager.Loop[] loops = new MusicManager.Loop[tags.Length];
		for (int i = 0; i < tags.Length; i++)
		{
			loops[i] = new MusicManager.Loop { tag = tags[i], clip = Clip(name + tags[i], 4), loopRepeats = tags[i] == MusicManager.MusicTag.Normal ? 2 : 1 };
		}
		return new MusicManager.Song { length = 24, loops = loops };
	}
}
