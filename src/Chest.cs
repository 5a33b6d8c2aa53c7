using System.IO;

/// <summary>
/// A chest holding either a gem or a coin.
/// </summary>
public class Chest : Collectible
{
	/// <summary>
	/// Used to identify the chest in the saved progress.
	/// </summary>
	public int chestId = -1;

	/// <summary>
	/// Does it hold a gem? Otherwise it holds a coin.
	/// </summary>
	public bool holdsGem = false;

	protected override void Start()
	{
		base.Start();
		GameProgress.Instance.RegisterChest(this);
	}

	public override void Collect()
	{
		base.Collect();
		Open(true);
	}

	//Counts the chest, then what it holds.
	protected void Open(bool save)
	{
		GameProgress.Instance.CollectChest(this, save);

		if (holdsGem)
		{
			GameProgress.Instance.CollectGem(null, save);
		}
		else
		{
			GameProgress.Instance.CollectCoin(null, save);
		}
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(chestId);
		writer.Write(collected);
	}

	public void Load(BinaryReader reader)
	{
		if (reader.ReadBoolean())
		{
			gameObject.SetActive(false);
			Open(false);
		}
	}
}
