/*
 * Checks LevelScreen as the player moves between screens with "go": entering clears the minimap
 * fog, moves the player icon, hands the screen's music tags to MusicManager and moves the camera.
 * Leaving puts the screen's objects back in their start state. The tests also cover checkpoints,
 * the completed icon with the Check achievement, and how a new screen picks its level id.
 */
using UnityEngine;
using Xunit;

public class LevelScreenTests
{
	[Fact]
	public void EnteringAScreenUncoversItAndHandsOnItsTagsAndCheckpoints()
	{
		Play.NewGame();
		//The starting screen is entered in the camera's first frame.
		Assert.False(Play.Find<LevelScreen>("Screen0").minimapCellFog.activeSelf);
		// The checkpoint is active while its screen is the current one; leaving for Screen1
		// deactivates it.
		Assert.True(Play.Find<RespawnPoint>("Checkpoint").gameObject.activeSelf);

		Play.Do("go 20 0");
		LevelScreen screen = Play.Find<LevelScreen>("Screen1");
		Assert.False(screen.minimapCellFog.activeSelf);
		// The player icon is placed on the entered screen's fog cell.
		Assert.Equal(screen.minimapCellFog.transform.position, GUIManager.Instance.playerIcon.rectTransform.position);
		Assert.Equal(screen.musicTags, MusicManager.Instance.currentTags);
		// The camera moves to the screen's own position, (20, 0, 0) for Screen1.
		Assert.Equal(new Vector3(20, 0, 0), Play.Find<CameraFollow>("Camera").transform.position);
		Assert.False(Play.Find<RespawnPoint>("Checkpoint").gameObject.activeSelf);

		//Beside the uncollected chest's icon, the player icon moves left.
		Play.Do("go 40 0");
		Assert.Equal(Play.Find<LevelScreen>("Screen2").minimapCellFog.transform.position.x - 3, GUIManager.Instance.playerIcon.rectTransform.position.x);

		//A screen without a completed icon starts with a warning and is entered all the same.
		GameObject screenObject = new GameObject("Screen3");
		screenObject.transform.position = new Vector3(60, 0, 0);
		LevelScreen screen3 = screenObject.AddComponent<LevelScreen>();
		screen3.minimapCellFog = Play.Find<LevelScreen>("Screen2").minimapCellFog;
		screen3.musicTags = new MusicManager.MusicTag[] { MusicManager.MusicTag.Bats };
		Play.Do("go 60 0");
		Assert.Equal(screen3.musicTags, MusicManager.Instance.currentTags);
	}

	[Fact]
	public void TouchingACheckpointSetsTheRespawnPoint()
	{
		Play.NewGame();
		Play.Do("touch Checkpoint");

		// Touching the checkpoint sets the player's respawn point to (3, -4, 0); SavingTests later
		// finds the player at x = 3 after a reload.
		Assert.Equal(new Vector3(3, -4, 0), GameProgress.Instance.player.respawnPoint);
	}

	[Fact]
	public void LeavingAScreenPutsItsEnemiesAmmoAndRespawnablesBack()
	{
		Play.NewGame();
		Play.Do("go 20 0");
		GameObject platform = Play.Find<Respawnable>("Platform").gameObject;
		Assert.True(platform.activeSelf);
		// The platform is moved away from its start; after leaving Screen1 it is hidden and back
		// at (18, 2, 0).
		platform.transform.position = new Vector3(18, -2, 0);
		Play.Do("go 0 0");
		Assert.False(platform.activeSelf);
		Assert.Equal(new Vector3(18, 2, 0), platform.transform.position);

		//An enemy beaten and thrown away by the combat, the ammo taken.
		GameObject enemy = Play.Find<Damager>("Enemy").gameObject;
		// The enemy is moved and hidden as if killed; re-entering Screen1 must show it again at
		// (6, -4, 0).
		enemy.transform.position = new Vector3(9, 9, 0);
		enemy.SetActive(false);
		// Ammo on Screen0 is taken, then Screen0 is left, so the ammo must be active again.
		Play.Do("touch Ammo", "go 20 0");
		Assert.True(enemy.activeSelf);
		Assert.Equal(new Vector3(6, -4, 0), enemy.transform.position);
		Assert.True(Play.Find<Bullets>("Ammo").gameObject.activeSelf);
		Assert.True(platform.activeSelf);
	}

	[Fact]
	public void ACompletedScreenShowsItsIconAndAllCompletedUnlockCheck()
	{
		Play.NewGame();
		LevelScreen screen = Play.Find<LevelScreen>("Screen0");
		//Ammo is not needed.
		Play.Do("touch Coin0", "touch Coin1", "touch Pot");
		Assert.True(screen.completedIcon.activeSelf);

		// Clearing one coin's flag and calling UpdateGUIIcons hides the icon, so the icon is
		// worked out again from the collected flags on each call.
		Play.Find<Coin>("Coin1").collected = false;
		screen.UpdateGUIIcons();
		Assert.False(screen.completedIcon.activeSelf);
		Play.Find<Coin>("Coin1").collected = true;

		Play.Do("go 20 0", "touch Coin2", "touch Coin3", "touch CoinChest", "touch Amulet", "go 40 0", "touch Coin4", "touch GemChest");
		// Every coin and chest on Screen2 is taken, but without the Key the screen is not complete
		// and Check stays locked.
		Assert.False(Play.Find<LevelScreen>("Screen2").completedIcon.activeSelf);
		Assert.False(Achievements.Instance.IsAchievementUnlocked(Achievements.AchievementID.Check));

		Play.Do("touch Key");
		Assert.True(Play.Find<LevelScreen>("Screen2").completedIcon.activeSelf);
		Assert.True(Achievements.Instance.IsAchievementUnlocked(Achievements.AchievementID.Check));
	}

	[Fact]
	public void ANewScreenTakesTheLowestFreeIdAndALockedIdStays()
	{
		Play.NewGame();
		// Screens 0 to 2 hold ids 0 to 2, so the new screen takes 3.
		LevelScreen screen3 = new GameObject("Screen3").AddComponent<LevelScreen>();
		Assert.Equal(3, screen3.levelId);

		LevelScreen screen1 = Play.Find<LevelScreen>("Screen1");
		screen1.levelId = 7;
		screen1.lockedId = true;
		// With lockedId set, OnValidate keeps the hand-set 7, which frees id 1 for the next new
		// screen.
		screen1.gameObject.SendMessage("OnValidate", null);
		Assert.Equal(7, screen1.levelId);
		LevelScreen screen4 = new GameObject("Screen4").AddComponent<LevelScreen>();
		Assert.Equal(1, screen4.levelId);
	}
}
