using System.IO;

/// <summary>
/// An amulet lying in a level screen.
/// </summary>
public class Amulet : Collectible
{
	/// <summary>
	/// Used to identify the amulet in the saved progress.
	/// </summary>
	public int amuletId = -1;

	protected override void Start()
	{
		base.Start();
		GameProgress.Instance.RegisterAmulet(this);
	}

	public override void Collect()
	{
		base.Collect();
		GameProgress.Instance.CollectAmulet(this);
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(amuletId);
		writer.Write(collected);
	}

	public void Load(BinaryReader reader)
	{
		if (reader.ReadBoolean())
		{
			gameObject.SetActive(false);
			GameProgress.Instance.CollectAmulet(this, false);
		}
	}
}
