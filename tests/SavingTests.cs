/*
 * Checks GameProgress saving to progress.dat under the persistent data path: the first change is
 * written at once, later ones wait for a cooldown, and a signed-in user gets a separate folder. A
 * reloaded scene gets the collected items, world state, minimap, checkpoint and achievements back.
 * The tests also cover a hand-written save in an older, shorter form, demo mode's fixed respawn
 * points, and ResetProgress.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SavingTests
{
	[Fact]
	public void AChangeIsSavedAtOnceThenAtMostOncePerCooldown()
	{
		Play.NewGame();
		Assert.False(File.Exists(Play.SavePath()));

		// The first change is on disk within 0.1 s.
		Play.Do("touch Coin0", "wait 0.1");
		byte[] first = File.ReadAllBytes(Play.SavePath());

		Play.Do("touch Coin1", "wait 4.5");
		// 4.5 s after Coin1 the file is unchanged, but 5.5 s after it has changed, so the cooldown
		// ends between the two.
		Assert.Equal(first, File.ReadAllBytes(Play.SavePath()));

		Play.Do("wait 1");
		Assert.NotEqual(first, File.ReadAllBytes(Play.SavePath()));
	}

	[Fact]
	public void ASignedInUserSavesInTheirOwnFolder()
	{
		Play.NewGame("alice");
		Play.Do("touch Coin0", "wait 0.1");

		Assert.True(File.Exists(Play.SavePath("alice")));
		Assert.False(File.Exists(Play.SavePath()));
	}

	[Fact]
	public void ALaterSceneGetsTheProgressBack()
	{
		Play.NewGame();
		Play.Do("touch Coin0", "touch Coin1", "touch Pot", "touch Ammo", "touch Checkpoint", "go 20 0", "touch Coin2", "touch CoinChest", "touch Wall", "touch Plate",
			"go 40 0", "touch GemChest", "touch Key");
		for (int i = 0; i < 50; i++)
		{
			GameProgress.Instance.KillEnemy();
		}
		// Six seconds passes the cooldown, so the last changes reach the file before the reload.
		Play.Do("wait 6");

		Play.LoadScene();
		Assert.Equal("5/7", GUIManager.Instance.coinsCounter.text);
		Assert.Equal("1/1", GUIManager.Instance.gemsCounter.text);
		Assert.Equal("7/2", GUIManager.Instance.bulletsCounter.text);
		Assert.False(Play.Find<Coin>("Coin2").gameObject.activeSelf);
		Assert.True(Play.Find<Coin>("Coin3").gameObject.activeSelf);
		Assert.True(Play.Find<Chest>("GemChest").collected);
		Assert.True(Play.Find<Destructible>("Wall").isBroken);
		Assert.True(Play.Find<PressurePlate>("Plate").isPressed);
		Assert.True(Play.Find<Guardian>("Guardian").collected);
		Assert.False(Play.Find<LevelScreen>("Screen2").minimapCellFog.activeSelf);
		// The player comes back at the checkpoint's x of 3.
		Assert.Equal(3f, GameProgress.Instance.player.transform.position.x);
		Assert.True(Achievements.Instance.IsAchievementUnlocked(Achievements.AchievementID.ColdHeart));
		Assert.True(Achievements.Instance.IsAchievementUnlocked(Achievements.AchievementID.ChestMaster));
	}

	[Fact]
	public void AVisitAloneIsSaved()
	{
		Play.NewGame();
		Play.Do("go 20 0", "wait 0.1");

		Play.LoadScene();
		Assert.False(Play.Find<LevelScreen>("Screen1").minimapCellFog.activeSelf);
	}

	[Fact]
	public void AnOlderShorterSaveWithAnUnknownIdLoads()
	{
		Play.NewGame();
		Directory.CreateDirectory(Application.persistentDataPath);
		using (BinaryWriter writer = new BinaryWriter(File.Create(Play.SavePath())))
		{
			//Only the coins: one id that no coin has, then coin 1.
			writer.Write(2);
			writer.Write(99);
			writer.Write(true);
			writer.Write(1);
			writer.Write(true);
		}

		Play.LoadScene();
		// The unknown id 99 is skipped and coin 1 loads, though the file ends after the coins.
		Assert.Equal("1/7", GUIManager.Instance.coinsCounter.text);
		Assert.True(Play.Find<Coin>("Coin1").collected);
		Assert.True(Play.Find<Coin>("Coin0").gameObject.activeSelf);
	}

	[Fact]
	public void TheDemoSavesAndLoadsItsFixedPoints()
	{
		Play.NewGame();
		GameProgress.isDemo = true;
		Play.Do("touch Coin0", "wait 0.1");
		// Demo mode writes -97 and 1190 into the file but loads -578 and 392 as the respawn point.
		Assert.Contains(-97f, SavedFloats());
		Assert.Contains(1190f, SavedFloats());

		Play.LoadScene();
		Assert.Equal(-578f, GameProgress.Instance.player.respawnPoint.x);
		Assert.Equal(392f, GameProgress.Instance.player.respawnPoint.y);
	}

	static float[] SavedFloats()
	{
		byte[] save = File.ReadAllBytes(Play.SavePath());
		// A float is read at every byte offset, since the positions of the saved floats are not
		// known; the last 3 bytes can't start a 4-byte float.
		float[] floats = new float[save.Length - 3];
		for (int i = 0; i < floats.Length; i++)
		{
			floats[i] = System.BitConverter.ToSingle(save, i);
		}
		return floats;
	}

	[Fact]
	public void ResettingDeletesTheSaveAndStoresASeed()
	{
		Play.NewGame("bob");
		Play.Do("touch Coin0", "wait 0.1");

		GameProgress.Instance.ResetProgress();
		Assert.False(File.Exists(Play.SavePath("bob")));
		// ResetProgress writes the current randomizeSeed to playerprefs.txt as a "RandomizeSeed="
		// line.
		Assert.Contains("RandomizeSeed=" + GameProgress.randomizeSeed, File.ReadAllLines(Path.Combine(Application.persistentDataPath, "playerprefs.txt")));
	}
}
