using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The example's commands, one a line: the host's part of what a player does.
/// </summary>
public static class Commands
{
	/// <summary>
	/// Runs one command; false once the game should end.
	/// </summary>
	public static bool Run(string line)
	{
		// RemoveEmptyEntries drops the empty words that repeated spaces would give, so an empty or
		// blank line has no words and goes to the "" case.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.Length == 0 ? string.Empty : words[0])
		{
			case "go":
				// Expects two numbers after "go"; Z is always set to 0.
				GameProgress.Instance.player.transform.position = new Vector3(Number(words[1]), Number(words[2]), 0);
				// One step lets the game react to the move before the next command runs.
				Application.Step();
				break;
			case "touch":
				GameObject touched = GameObject.Find(words[1]);
				if (touched == null)
				{
					Console.WriteLine("nothing active is called " + words[1]);
					break;
				}
				// SendMessage calls OnTriggerEnter2D on every component of the object with the
				// player's collider, as if the player had walked into it.
				touched.SendMessage("OnTriggerEnter2D", GameProgress.Instance.player.GetComponent<Collider2D>());
				Application.Step();
				break;
			case "press":
				Input.ReleaseButton(words[1]);
				Application.Step();
				break;
			case "wait":
				// Unlike the other commands, this runs for a span of seconds rather than a single
				// step.
				Application.Run(Number(words[1]));
				break;
			case "show":
				Show();
				break;
			case "quit":
				return false;
			case "":
				break;
			default:
				Console.WriteLine("commands: go X Y, touch NAME, press BUTTON, wait SECONDS, show, quit");
				break;
		}
		return true;
	}

	static float Number(string word)
	{
		// The invariant culture keeps "1.9" meaning one point nine on machines whose culture uses
		// a decimal comma.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static string OnOff(GameObject shown)
	{
		return shown.activeSelf ? "on" : "off";
	}

	static void Show()
	{
		GUIManager gui = GUIManager.Instance;
		Console.WriteLine("coins " + gui.coinsCounter.text + ", gems " + gui.gemsCounter.text + ", bullets " + gui.bulletsCounter.text);
		Console.WriteLine("achievements: " + string.Join(", ", Enum.GetValues<Achievements.AchievementID>().Where(Achievements.Instance.IsAchievementUnlocked)));
		foreach (LevelScreen screen in Object.FindObjectsOfType<LevelScreen>())
		{
			// Only some screens have a chest icon, so it is printed only when set.
			Console.WriteLine(screen.gameObject.name + " (id " + screen.levelId + "): fog " + OnOff(screen.minimapCellFog) + ", completed icon " + OnOff(screen.completedIcon)
				+ (screen.chestIcon != null ? ", chest icon " + OnOff(screen.chestIcon) : string.Empty));
		}
		Player player = GameProgress.Instance.player;
		Console.WriteLine("player at " + player.transform.position + ", respawn point " + player.respawnPoint + ", map icon at " + gui.playerIcon.rectTransform.position);
		MusicManager music = MusicManager.Instance;
		Console.WriteLine("music tags " + string.Join(", ", music.currentTags) + "; playing " + string.Join(", ",
			music.gameObject.GetComponents<AudioSource>().Select(s => s.clip.name + " at " + s.volume.ToString("0.00", CultureInfo.InvariantCulture))));
		// Takes the first one found; the scene must hold at least one menu and one outro.
		PlatformSelection menu = Object.FindObjectsOfType<PlatformSelection>()[0];
		Outro outro = Object.FindObjectsOfType<Outro>()[0];
		Console.WriteLine("menu: title " + OnOff(menu.title) + ", selection " + OnOff(menu.selection) + "; outro " + OnOff(outro.outroText) + ", credits " + OnOff(outro.creditsText)
			+ ", white " + outro.whiteFadeMat.GetColor("_Color").a.ToString("0.00", CultureInfo.InvariantCulture)
			+ ", last sound " + (outro.GetComponent<AudioSource>().lastOneShot != null ? outro.GetComponent<AudioSource>().lastOneShot.name : "none"));
		// Lists inactive objects under a level screen, leaving out the screens themselves.
		Console.WriteLine("hidden: " + string.Join(", ", Object.FindObjectsOfType<MonoBehaviour>()
			.Where(b => !b.gameObject.activeSelf && !(b is LevelScreen) && b.GetComponentInParent<LevelScreen>() != null).Select(b => b.gameObject.name)));
	}
}
