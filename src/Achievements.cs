using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps which achievements the player has unlocked.
/// </summary>
public class Achievements : MonoBehaviour
{
	public enum AchievementID
	{
		HighFive,
		Got99,
		Hoarder,
		Shiny,
		ChestMaster,
		Check,
		ColdHeart
	};

	/// <summary>
	/// Null until an Achievements wakes; the last one to wake is the one returned.
	/// </summary>
	private static Achievements instance = null;
	public static Achievements Instance
	{
		get
		{
			return instance;
		}
	}

	protected HashSet<AchievementID> unlocked = new HashSet<AchievementID>();

	void Awake()
	{
		instance = this;
	}

	public void UnlockAchievement(AchievementID id)
	{
		//Each achievement is unlocked once.
		if (unlocked.Add(id))
		{
			Debug.Log("Achievement unlocked: " + id);
		}
	}

	public bool IsAchievementUnlocked(AchievementID id)
	{
		return unlocked.Contains(id);
	}
}
