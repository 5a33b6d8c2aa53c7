using System.IO;

/// <summary>
/// A pot the player breaks; it may hold a coin.
/// </summary>
public class Pot : Collectible
{
	/// <summary>
	/// Used to identify the pot in the saved progress.
	/// </summary>
	public int potId = -1;

	/// <summary>
	/// Does breaking it give a coin?
	/// </summary>
	public bool holdsCoin = false;

	protected override void Start()
	{
		base.Start();
		GameProgress.Instance.RegisterPot(this);
	}

	public override void Collect()
	{
		base.Collect();
		Break(true);
	}

	protected void Break(bool save)
	{
		GameProgress.Instance.CollectPot(this, save);

		if (holdsCoin)
		{
			GameProgress.Instance.CollectCoin(null, save);
		}
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(potId);
		writer.Write(collected);
	}

	public void Load(BinaryReader reader)
	{
		if (reader.ReadBoolean())
		{
			gameObject.SetActive(false);
			Break(false);
		}
	}
}
