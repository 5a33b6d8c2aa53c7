using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's "Game" scene for the tests, as the example does, saving in a temporary folder.
/// </summary>
static class Play
{
	/// <summary>
	/// A new game: no save, nobody signed in, the statics as at the program's start.
	/// </summary>
	public static void NewGame(string user = "")
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests");
		if (Directory.Exists(Application.persistentDataPath))
		{
			Directory.Delete(Application.persistentDataPath, true);
		}
		SocialPlatformManager.ActivePlatform.CurrentUserSocialId = user;
		GameProgress.isDemo = false;
		PlatformSelection.showSelection = false;
		PlatformSelection.straightToSelection = false;
		Time.timeScale = 1f;
		SceneManager.RegisterScene("Game", GameScene.Build);
		LoadScene();
	}

	/// <summary>
	/// Loads the scene again and lets it start and load the progress.
	/// </summary>
	public static void LoadScene()
	{
		SceneManager.LoadScene("Game");
		Application.Run(0.1f);
	}

	public static void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Commands.Run(command);
		}
	}

	/// <summary>
	/// The scene's component on the object of that name, shown or hidden.
	/// </summary>
	public static T Find<T>(string name) where T : Component
	{
		return Object.FindObjectsOfType<T>().Single(c => c.gameObject.name == name);
	}

	public static string SavePath(string user = "")
	{
		return Path.Combine(Application.persistentDataPath, user, "progress.dat");
	}
}
