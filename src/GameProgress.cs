using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Contains all game progress related info and is capable of saving and loading it to/from disk.
/// </summary>
public class GameProgress : MonoBehaviour
{
    private static GameProgress instance = null;
    public static GameProgress Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Random seed kept in the player prefs; a new one is chosen when the progress is reset.
    /// </summary>
    public static int randomizeSeed;

    /// <summary>
    /// Is this demo version of the game?
    /// </summary>
    public static bool isDemo = false;

    /// <summary>
    /// The total amount of coins for the current project/level. 
    /// After the first level screen is loaded, this should stabilize to the final number;
    /// </summary>
    public int totalCoins = 0;

    /// <summary>
    /// The total amount of gems for the current project.
    /// After the first level screen is loaded, this should stabilize to the final number;
    /// </summary>
    public int totalGems = 0;

    
    protected int coinsCollected = 0;
    protected int gemsCollected = 0;

    /// <summary>
    /// The player on scene.
    /// </summary>
    public Player player = null;


    protected List<Coin> coins = null;
    protected List<Chest> chests = null;
    protected List<Pot> pots = null;
    protected List<Destructible> breakables = null;
    protected List<PressurePlate> plates = null;
    protected List<LevelScreen> levels = null;
    protected List<LevelScreen> uncheckedLevels = null;
    protected List<Amulet> amulets = null;
    protected List<Guardian> guardians = null;


    /// <summary>
    /// Set once the progress has been loaded; no save happens before that.
    /// </summary>
    protected bool gameLoaded = false;

	protected int enemiesKilled = 0;

	protected float saveWaitTime = 0;
	protected bool saveDirty = false;
	protected float timeBetweenSaves = 5;

	public int bulletClip = 2;
	protected int bullets = 5;


	void Awake()
	{
		// The last GameProgress to wake replaces any earlier one; Instance is null until then.
		instance = this;

		coins = new List<Coin>();
		chests = new List<Chest>();
		pots = new List<Pot>();
		breakables = new List<Destructible>();
		plates = new List<PressurePlate>();
		levels = new List<LevelScreen>();
		uncheckedLevels = new List<LevelScreen>();
		amulets = new List<Amulet>();
		guardians = new List<Guardian>();

		// The stored seed is kept if present; otherwise a random value from 0 to 3 (Range's int
		// max is exclusive).
		randomizeSeed = PlayerPrefs.GetInt("RandomizeSeed", Random.Range(0, 4));

		totalCoins = 0;
		totalGems = 0;
	}

	IEnumerator Start()
	{
		//Wait some frames so all level screens can register so the random music is played the first time.
		yield return null;
		yield return null;

		PlayerPrefs.SetInt("RandomizeSeed", randomizeSeed);

		LoadProgress();

		//Save level map progress every couple of seconds.
		StartCoroutine(DelayedSave());
	}

	protected IEnumerator DelayedSave()
	{
		while (true)
		{
			if (saveWaitTime > 0)
			{
				// Unscaled time, so the cooldown keeps running while the game is paused with
				// timeScale 0.
				saveWaitTime -= Time.unscaledDeltaTime;
			}
			else
			{
				// A change made during the cooldown is kept dirty and written once the wait ends,
				// so at most one write per timeBetweenSaves seconds.
				if (saveDirty)
				{
					SaveToDisk();
				}
			}

			yield return null;
		}
	}


	public int CoinsCollected
	{
		get
		{
			return coinsCollected;
		}
		set
		{
			coinsCollected = value;
			UpdateCoinsCounter();
		}
	}

	public int Bullets
	{
		get
		{
			return bullets;
		}
		set
		{
			bullets = value;
			UpdateBulletsCounter();
		}
	}

	public int Gems
	{
		get
		{
			return gemsCollected;
		}
		set
		{
			gemsCollected = value;
			UpdateGemsCounter();
		}
	}


	protected void UpdateCoinsCounter()
	{
		GUIManager.Instance.coinsCounter.text = string.Empty + coinsCollected + "/" + totalCoins;
	}

	protected void UpdateGemsCounter()
	{
		GUIManager.Instance.gemsCounter.text = string.Empty + gemsCollected + "/" + totalGems;
	}

	protected void UpdateBulletsCounter()
	{
		GUIManager.Instance.bulletsCounter.text = string.Empty + bullets + "/" + bulletClip;
	}


	public void CollectCoin(Coin coin, bool save = true)
	{
		CoinsCollected++;

		if (coin != null)
		{
			coin.collected = true;
		}

		//Update the status of all guardians.
		foreach (Guardian guardian in guardians)
		{
			guardian.UpdateStatus();
		}

		// Nested thresholds: Got99 needs 99 coins and Hoarder needs both 99 and the full total, so
		// Hoarder is never unlocked with fewer than 99 coins even if totalCoins is lower.
		if (CoinsCollected >= 5)
		{
			Achievements.Instance.UnlockAchievement(Achievements.AchievementID.HighFive);

			if (CoinsCollected >= 99)
			{
				Achievements.Instance.UnlockAchievement(Achievements.AchievementID.Got99);

				if (CoinsCollected >= totalCoins)
				{
					Achievements.Instance.UnlockAchievement(Achievements.AchievementID.Hoarder);
				}
			}
		}

		if (save)
		{
			SaveProgress(false);
		}
	}

	public void CollectGem(Gem gem, bool save = true)
	{
		Gems++;

		//Update the status of all guardians.
		foreach (Guardian guardian in guardians)
		{
			guardian.UpdateStatus();
		}

		Achievements.Instance.UnlockAchievement(Achievements.AchievementID.Shiny);

		// Fires whenever the count reaches the registered total, which may still be growing while
		// screens register.
		if (Gems >= totalGems)
		{
			Achievements.Instance.UnlockAchievement(Achievements.AchievementID.ChestMaster);
		}

		if (save)
		{
			SaveProgress(false);
		}
	}

	public void CollectChest(Chest chest, bool save = true)
	{
		chest.collected = true;
	}

	public void CollectPot(Pot pot, bool save = true)
	{
		pot.collected = true;

		//If this pot holds a coin, the register will increase a coin and save the game so we don't need to save it directly here.
		if (save && !pot.holdsCoin)
		{
			SaveProgress(false);
		}
	}

	public void BreakDestructible(Destructible breakable, bool save = true)
	{
		breakable.isBroken = true;

		if (save)
		{
			SaveProgress(false);
		}
	}

	public void ActivatePressurePlate(PressurePlate plate, bool save = true)
	{
		if (save)
		{
			SaveProgress(false);
		}
	}

	public void VisitLevelScreen(LevelScreen level, bool save = true)
	{
		if (save)
		{
			SaveProgress(false);
		}
	}

	public void CollectAmulet(Amulet amulet, bool save = true)
	{
		amulet.collected = true;

		if (save)
		{
			SaveProgress(false);
		}
	}

    public void CollectGuardian(Guardian guardian, bool save = true)
    {
        guardian.collected = true;

        if (save)
        {
            SaveProgress(false);
        }
    }

	public void RegisterCoin(Coin coin)
	{
		// Coins with id -1 are not counted or saved, since their id could not match on load.
		if (coin.coinId != -1 && !coins.Contains(coin))
		{
			coins.Add(coin);
			totalCoins++;
			UpdateCoinsCounter();
		}
	}

	public void RegisterChest(Chest chest)
	{
		if (!chests.Contains(chest))
		{
			chests.Add(chest);

			// Each chest counts either one gem or one coin toward the totals, never both.
			if (chest.holdsGem)
			{
				totalGems++;
				UpdateGemsCounter();
			}
			else
			{
				totalCoins++;
				UpdateCoinsCounter();
			}
		}
	}

	public void RegisterPot(Pot pot)
	{
		if (!pots.Contains(pot))
		{
			pots.Add(pot);

			if (pot.holdsCoin)
			{
				totalCoins++;
				UpdateCoinsCounter();
			}
		}
	}

	public void RegisterDestructible(Destructible breakable)
	{
		if (!breakables.Contains(breakable))
		{
			breakables.Add(breakable);
		}
	}

	public void RegisterPressurePlate(PressurePlate plate)
	{
		if (!plates.Contains(plate))
		{
			plates.Add(plate);
		}
	}

	public void RegisterLevelScreen(LevelScreen level)
	{
		if (!levels.Contains(level))
		{
			levels.Add(level);

			//Registration is the last thing that happens in all level screens start. So we can do this check now and keep track of all un-checked levels.
			if (level.hasCompletedIcon && !level.completedIcon.activeInHierarchy)
			{
				uncheckedLevels.Add(level);
			}
		}
	}

	public void RegisterAmulet(Amulet amulet)
	{
		if (!amulets.Contains(amulet))
		{
			amulets.Add(amulet);
		}
	}

	public void RegisterGuardian(Guardian guardian)
	{
		if (!guardians.Contains(guardian))
		{
			guardians.Add(guardian);
		}
	}


	public void CheckAllMapChecked()
	{
		//Don't check if the map is already 100% checked, just avoid some unnecessary processing.
		if (Achievements.Instance.IsAchievementUnlocked(Achievements.AchievementID.Check))
		{
			return;
		}

		bool allChecked = true;
		// i stays 0: each completed level is removed from the front and the loop reads the new
		// first entry until one is unfinished or the list is empty.
		for (int i = 0; i < uncheckedLevels.Count;)
		{
			if (!uncheckedLevels[i].completedIcon.activeSelf)
			{
				allChecked = false;
				break;
			}
			//Remove the level screen from the list of unchecked levels if it's completed so we don't need to check it again if we backtrack through this level screen.
			else
			{
				uncheckedLevels.RemoveAt(i);
			}
		}

		// An empty list counts as all checked.
		if (allChecked)
		{
			Achievements.Instance.UnlockAchievement(Achievements.AchievementID.Check);
		}
	}

	public void KillEnemy()
	{
		enemiesKilled++;
		if (enemiesKilled >= 50)
		{
			Achievements.Instance.UnlockAchievement(Achievements.AchievementID.ColdHeart);
		}

		SaveProgress(false);
	}


	public void SaveProgress(bool forceNowIfDirty = false)
	{
		// Changes before LoadProgress are dropped so a save cannot overwrite the file with
		// unloaded state.
		if (!gameLoaded)
		{
			return;
		}

		//If we want to save now because we are leaving the game or we don't want to wait, we save now.
		if (forceNowIfDirty)
		{
			if (saveDirty)
			{
				SaveToDisk();
			}
		}
		//If we didn't want to save now, we use the delayed save by marking the progress as dirty to require saving.
		else
		{
			saveDirty = true;
		}
	}

	protected void SaveToDisk()
	{
		// Cleared first so a save requested during the write is not lost, and the cooldown
		// restarts from the full wait.
		saveDirty = false;
		saveWaitTime = timeBetweenSaves;

		// A signed-in user gets a subfolder named by their social id; otherwise the file sits at
		// the root of persistentDataPath.
		string folderPath = SocialPlatformManager.ActivePlatform.CurrentUserSocialId.Equals(string.Empty) ? string.Empty : "/" + SocialPlatformManager.ActivePlatform.CurrentUserSocialId;
		if (!Directory.Exists(Application.persistentDataPath + folderPath))
		{
			Directory.CreateDirectory(Application.persistentDataPath + folderPath);
		}

		// OpenWrite does not truncate, so a shorter save leaves old trailing bytes; the loader
		// stops only at end of file.
		FileStream file = File.OpenWrite(Application.persistentDataPath + folderPath + "/progress.dat");
		BinaryWriter writer = new BinaryWriter(file);

		//Coins.
		writer.Write(coins.Count);
		foreach (Coin coin in coins)
		{
			coin.Save(writer);
		}

		//Chests.
		writer.Write(chests.Count);
		foreach (Chest chest in chests)
		{
			chest.Save(writer);
		}

		//Pots.
		writer.Write(pots.Count);
		foreach (Pot pot in pots)
		{
			pot.Save(writer);
		}

		//Breakables.
		writer.Write(breakables.Count);
		foreach (Destructible breakable in breakables)
		{
			breakable.Save(writer);
		}

		//Pressure plates.
		writer.Write(plates.Count);
		foreach (PressurePlate plate in plates)
		{
			plate.Save(writer);
		}

		//Level screens.
		writer.Write(levels.Count);
		foreach (LevelScreen level in levels)
		{
			level.Save(writer);
		}

		//Player stats.
		writer.Write(bullets);

        if (isDemo)
        {
            //Player position at demo end.
            writer.Write(-97f);
            writer.Write(1190f);
        }
        else
        {
            //Player respawn point.
            writer.Write(player.respawnPoint.x);
            writer.Write(player.respawnPoint.y);
        }

        //Amulets.
		writer.Write(amulets.Count);
		foreach (Amulet amulet in amulets)
		{
			amulet.Save(writer);
		}

		writer.Write(guardians.Count);
		foreach (Guardian guardian in guardians)
		{
			guardian.Save(writer);
		}

		//Enemies killed.
		writer.Write(enemiesKilled);

		//Achievements.
		int achievementsAmount = 15;
		writer.Write(achievementsAmount);
		for (int i = 0; i < achievementsAmount; i++)
		{
			writer.Write(Achievements.Instance.IsAchievementUnlocked((Achievements.AchievementID)i));
		}

		writer.Close();
		file.Close();
	}

	public void LoadProgress()
	{
		//This is used to make sure our first save is always after saving all level screens to know their total amount of collectibles.
		gameLoaded = true;

		string folderPath = SocialPlatformManager.ActivePlatform.CurrentUserSocialId.Equals(string.Empty) ? string.Empty : "/" + SocialPlatformManager.ActivePlatform.CurrentUserSocialId;

		if (File.Exists(Application.persistentDataPath + folderPath + "/progress.dat"))
		{
			FileStream file = File.OpenRead(Application.persistentDataPath + folderPath + "/progress.dat");
			BinaryReader reader = new BinaryReader(file);

			//Coins.
			int collectiblesAmount = reader.ReadInt32();
			int id;
			bool foundIt = false;
			for (int i = 0; i < collectiblesAmount; i++)
			{
				id = reader.ReadInt32();

				foundIt = false;
				foreach (Coin coin in coins)
				{
					if (coin.coinId == id)
					{
						foundIt = true;
						coin.Load(reader);
						break;
					}
				}
				if (!foundIt)
				{
					Debug.LogWarning("PROGRESS LOAD: Read inexistent coin id: " + id);
					// An unknown id skips one boolean, which assumes each entry's payload after
					// the id is a single bool.
					reader.ReadBoolean();
				}
			}

			//If we're past the coins in the save and it ended, we close the file and finish the loading, since original save games won't have more data.
			if (file.Position == file.Length)
			{
				CloseSaveFile(file, reader);
				return;
			}

			//Chests.
			collectiblesAmount = reader.ReadInt32();
			for (int i = 0; i < collectiblesAmount; i++)
			{
				id = reader.ReadInt32();

				foundIt = false;
				foreach (Chest chest in chests)
				{
					if (chest.chestId == id)
					{
						foundIt = true;
						chest.Load(reader);
						break;
					}
				}
				if (!foundIt)
				{
					Debug.LogWarning("PROGRESS LOAD: Read inexistent chest id: " + id);
					reader.ReadBoolean();
				}
			}

			//If we're past the chests in the save and it ended, we close the file and finish the loading, since original save games won't have more data.
			if (file.Position == file.Length)
			{
				CloseSaveFile(file, reader);
				return;
			}

			//Pots.
			collectiblesAmount = reader.ReadInt32();
			for (int i = 0; i < collectiblesAmount; i++)
			{
				id = reader.ReadInt32();

				foundIt = false;
				foreach (Pot pot in pots)
				{
					if (pot.potId == id)
					{
						foundIt = true;
						pot.Load(reader);
						break;
					}
				}
				if (!foundIt)
				{
					Debug.LogWarning("PROGRESS LOAD: Read inexistent pot id: " + id);
					reader.ReadBoolean();
				}
			}

			//If we're past the Pots in the save and it ended, we close the file and finish the loading, since original save games won't have more data.
			if (file.Position == file.Length)
			{
				CloseSaveFile(file, reader);
				return;
			}

			//Breakables.
			collectiblesAmount = reader.ReadInt32();
			for (int i = 0; i < collectiblesAmount; i++)
			{
				id = reader.ReadInt32();

				foundIt = false;
				foreach (Destructible breakable in breakables)
				{
					if (breakable.destructibleId == id)
					{
						foundIt = true;
						breakable.Load(reader);
						break;
					}
				}
				if (!foundIt)
				{
					Debug.LogWarning("PROGRESS LOAD: Read inexistent destructible id: " + id);
					reader.ReadBoolean();
				}
			}

			//If we're past the Breakables in the save and it ended, we close the file and finish the loading, since original save games won't have more data.
			if (file.Position == file.Length)
			{
				CloseSaveFile(file, reader);
				return;
			}

			//Pressure plates.
			collectiblesAmount = reader.ReadInt32();
			for (int i = 0; i < collectiblesAmount; i++)
			{
				id = reader.ReadInt32();

				foundIt = false;
				foreach (PressurePlate plate in plates)
				{
					if (plate.plateId == id)
					{
						foundIt = true;
						plate.Load(reader);
						break;
					}
				}
				if (!foundIt)
				{
					Debug.LogWarning("PROGRESS LOAD: Read inexistent pressure plate id: " + id);
					reader.ReadBoolean();
				}
			}

			//If we're past the Pressure plates in the save and it ended, we close the file and finish the loading, since original save games won't have more data.
			if (file.Position == file.Length)
			{
				CloseSaveFile(file, reader);
				return;
			}

			//Level screens.
			collectiblesAmount = reader.ReadInt32();
			for (int i = 0; i < collectiblesAmount; i++)
			{
				id = reader.ReadInt32();

				foundIt = false;
				foreach (LevelScreen level in levels)
				{
					if (level.levelId == id)
					{
						foundIt = true;
						level.Load(reader);
						break;
					}
				}
				if (!foundIt)
				{
					Debug.LogWarning("PROGRESS LOAD: Read inexistent level screen id: " + id);
					reader.ReadBoolean();
				}
			}

			//If we're past the Level screens in the save and it ended, we close the file and finish the loading, since original save games won't have more data.
			if (file.Position == file.Length)
			{
				CloseSaveFile(file, reader);
				return;
			}

			//Player stats.
			Bullets = reader.ReadInt32();

			//Player respawn point.
			Vector3 respawnPoint = Vector3.zero;
			respawnPoint.x = reader.ReadSingle();
			respawnPoint.y = reader.ReadSingle();

            // In the demo the saved point is read to keep the stream aligned, then replaced.
            if (isDemo)
            {
                //Player position at demo end.
                respawnPoint.x = -578;
                respawnPoint.y = 392;
            }

            player.SetRespawnPoint(respawnPoint);
			player.Respawn();

			//If we're past the player stats in the save and it ended, we close the file and finish the loading, since original save games won't have more data.
			if (file.Position == file.Length)
			{
				CloseSaveFile(file, reader);
				return;
			}

			//Amulets.
			collectiblesAmount = reader.ReadInt32();
			for (int i = 0; i < collectiblesAmount; i++)
			{
				id = reader.ReadInt32();

				foundIt = false;
				foreach (Amulet amulet in amulets)
				{
					if (amulet.amuletId == id)
					{
						foundIt = true;
						amulet.Load(reader);
						break;
					}
				}
				if (!foundIt)
				{
					Debug.LogWarning("PROGRESS LOAD: Read inexistent amulet id: " + id);
					reader.ReadBoolean();
				}
			}


			//If we're past the amulets in the save and it ended, we close the file and finish the loading, since original save games won't have a guardians amount.
			if (file.Position == file.Length)
			{
				CloseSaveFile(file, reader);
				return;
			}

			//Guardians.
			collectiblesAmount = reader.ReadInt32();
			for (int i = 0; i < collectiblesAmount; i++)
			{
				id = reader.ReadInt32();

				foundIt = false;
				foreach (Guardian guardian in guardians)
				{
					if (guardian.guardianId == id)
					{
						foundIt = true;
						guardian.Load(reader);
						break;
					}
				}

				if (!foundIt)
				{
					Debug.LogWarning("PROGRESS LOAD: Read inexistent guardian id: " + id);
					reader.ReadBoolean();
				}
			}

			//If we're past the guardians in the save and it ended, we close the file and finish the loading, since original save games won't have an enemies killed amount.
			if (file.Position == file.Length)
			{
				CloseSaveFile(file, reader);
				return;
			}

			//Enemies killed.
			enemiesKilled = reader.ReadInt32();

			//If we're past the enemies killed in the save and it ended, we close the file and finish the loading, since original save games won't have achievements info.
			if (file.Position == file.Length)
			{
				CloseSaveFile(file, reader);
				return;
			}

			//Achievements.
			int achievementsAmount = reader.ReadInt32();

			for (int i = 0; i < achievementsAmount; i++)
			{
				bool unlocked = reader.ReadBoolean();
				// Values past 15 are read only to consume them, so a save with more entries still
				// loads.
				if (unlocked && i < 15)
				{
					Achievements.Instance.UnlockAchievement((Achievements.AchievementID)i);
				}
			}

			CloseSaveFile(file, reader);
		}
	}

	protected void CloseSaveFile(FileStream file, BinaryReader reader)
	{
		reader.Close();
		file.Close();
	}


	public void ResetProgress()
	{
		// Same folder rule as SaveToDisk, so the reset deletes the file the current user actually
		// loads.
		string folderPath = SocialPlatformManager.ActivePlatform.CurrentUserSocialId.Equals(string.Empty) ? string.Empty : "/" + SocialPlatformManager.ActivePlatform.CurrentUserSocialId;

		if (File.Exists(Application.persistentDataPath + folderPath + "/progress.dat"))
		{
			File.Delete(Application.persistentDataPath + folderPath + "/progress.dat");
		}

		// A new seed is chosen and stored so the next session starts with a different
		// randomization.
		randomizeSeed = Random.Range(0, 4);
		PlayerPrefs.SetInt("RandomizeSeed", randomizeSeed);
		PlayerPrefs.SetInt("DemoDialogShown", 0);
		PlatformSelection.SaveSettings();
	}
}
