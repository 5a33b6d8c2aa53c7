/*
 * Drives the "Game" scene through Play's text commands ("touch" an object, "go" to a position) and
 * direct GameProgress calls, then checks the results through the GUI counter texts, the objects'
 * collected and active flags and the Achievements unlock state. Each test begins with
 * Play.NewGame, which deletes the save folder and reloads the scene, so no progress carries from
 * one test to the next. The coin and gem counters read collected/total.
 */
using UnityEngine;
using Xunit;

public class CollectingTests
{
	static bool Unlocked(Achievements.AchievementID id)
	{
		return Achievements.Instance.IsAchievementUnlocked(id);
	}

	[Fact]
	public void TouchedObjectsAreCollectedOnceAndCounted()
	{
		Play.NewGame();
		// Coin0 is touched again at the end; the expected 3/7 shows that the repeat adds nothing.
		Play.Do("touch Coin0", "touch Pot", "touch Ammo", "go 20 0", "touch CoinChest", "touch Amulet", "go 40 0", "touch GemChest", "touch Coin0");

		//Each chest counts one gem or one coin in the totals, never both.
		Assert.Equal("3/7", GUIManager.Instance.coinsCounter.text);
		Assert.Equal("1/1", GUIManager.Instance.gemsCounter.text);
		Assert.Equal("7/2", GUIManager.Instance.bulletsCounter.text);
		Assert.True(Play.Find<Amulet>("Amulet").collected);
		// A collected coin is deactivated, not just flagged.
		Assert.False(Play.Find<Coin>("Coin0").gameObject.activeSelf);
	}

	[Fact]
	public void TheFifthCoinUnlocksHighFiveAndTheLastGemShinyAndChestMaster()
	{
		Play.NewGame();
		// Coin0, Coin1, the pot and Coin2 give four coins here, one short of HighFive.
		Play.Do("touch Coin0", "touch Coin1", "touch Pot", "go 20 0", "touch Coin2");
		Assert.False(Unlocked(Achievements.AchievementID.HighFive));

		// Coin3 is the fifth coin, so HighFive must be unlocked by the time the player reaches the
		// third screen.
		Play.Do("touch Coin3", "go 40 0");
		Assert.True(Unlocked(Achievements.AchievementID.HighFive));
		Assert.False(Unlocked(Achievements.AchievementID.Shiny));

		Play.Do("touch GemChest");
		Assert.True(Unlocked(Achievements.AchievementID.Shiny));
		Assert.True(Unlocked(Achievements.AchievementID.ChestMaster));
	}

	[Fact]
	public void Got99AndHoarderNeed99CoinsAndColdHeart50Kills()
	{
		Play.NewGame();
		// CollectCoin is called directly, without a coin object, to reach 98 without a level that
		// holds that many.
		for (int i = 0; i < 98; i++)
		{
			GameProgress.Instance.CollectCoin(null);
		}
		Assert.False(Unlocked(Achievements.AchievementID.Got99));
		//All 7 coins are long collected, but Hoarder waits for 99.
		Assert.False(Unlocked(Achievements.AchievementID.Hoarder));

		GameProgress.Instance.CollectCoin(null);
		Assert.True(Unlocked(Achievements.AchievementID.Got99));
		Assert.True(Unlocked(Achievements.AchievementID.Hoarder));

		// Forty-nine kills leave ColdHeart locked; the fiftieth unlocks it.
		for (int i = 0; i < 49; i++)
		{
			GameProgress.Instance.KillEnemy();
		}
		Assert.False(Unlocked(Achievements.AchievementID.ColdHeart));
		GameProgress.Instance.KillEnemy();
		Assert.True(Unlocked(Achievements.AchievementID.ColdHeart));
	}

	[Fact]
	public void TheGuardianStepsAsideOnceItsCoinsAndGemsAreCollected()
	{
		Play.NewGame();
		// Every other coin and gem is taken first, so Coin2 alone decides whether the Guardian
		// goes.
		Play.Do("touch Coin0", "touch Coin1", "touch Pot", "go 40 0", "touch GemChest", "touch Coin4");
		Guardian guardian = Play.Find<Guardian>("Guardian");
		Assert.True(guardian.gameObject.activeSelf);

		Play.Do("go 20 0", "touch Coin2");
		Assert.True(guardian.collected);
		Assert.False(guardian.gameObject.activeSelf);
	}

	[Fact]
	public void ACoinWithoutIdIsNotInTheTotal()
	{
		Play.NewGame();
		// A coin added at run time under Screen0 gets one frame to start, and the total must stay
		// at 7.
		GameObject coin = new GameObject("Coin");
		coin.transform.SetParent(Play.Find<LevelScreen>("Screen0").transform);
		coin.AddComponent<Coin>();
		Application.Step();

		Assert.Equal("0/7", GUIManager.Instance.coinsCounter.text);
	}
}
