using System.IO;
using UnityEngine;

/// <summary>
/// Blocks the way until the player has collected the coins and gems it asks for, then steps aside.
/// </summary>
public class Guardian : MonoBehaviour
{
	/// <summary>
	/// Used to identify the guardian in the saved progress.
	/// </summary>
	public int guardianId = -1;

	/// <summary>
	/// Has it already stepped aside?
	/// </summary>
	public bool collected = false;

	/// <summary>
	/// Coins the player must have collected.
	/// </summary>
	public int coinsNeeded = 0;

	/// <summary>
	/// Gems the player must have collected.
	/// </summary>
	public int gemsNeeded = 0;

	void Start()
	{
		GameProgress.Instance.RegisterGuardian(this);
	}

	public void UpdateStatus()
	{
		if (!collected && GameProgress.Instance.CoinsCollected >= coinsNeeded && GameProgress.Instance.Gems >= gemsNeeded)
		{
			GameProgress.Instance.CollectGuardian(this);
			gameObject.SetActive(false);
		}
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(guardianId);
		writer.Write(collected);
	}

	public void Load(BinaryReader reader)
	{
		if (reader.ReadBoolean())
		{
			GameProgress.Instance.CollectGuardian(this, false);
			gameObject.SetActive(false);
		}
	}
}
