using System.IO;
using UnityEngine;

/// <summary>
/// A wall or other object the player breaks by touching it; stays broken once saved.
/// </summary>
public class Destructible : MonoBehaviour
{
	/// <summary>
	/// Used to identify the object in the saved progress.
	/// </summary>
	public int destructibleId = -1;

	/// <summary>
	/// Has it already been broken?
	/// </summary>
	public bool isBroken = false;

	void Start()
	{
		GameProgress.Instance.RegisterDestructible(this);
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.enabled && collision.CompareTag("Player"))
		{
			GameProgress.Instance.BreakDestructible(this);
			gameObject.SetActive(false);
		}
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(destructibleId);
		writer.Write(isBroken);
	}

	public void Load(BinaryReader reader)
	{
		if (reader.ReadBoolean())
		{
			GameProgress.Instance.BreakDestructible(this, false);
			gameObject.SetActive(false);
		}
	}
}
