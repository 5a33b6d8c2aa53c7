using System.IO;

/// <summary>
/// A coin lying in a level screen.
/// </summary>
public class Coin : Collectible
{
	/// <summary>
	/// Used to identify the coin in the saved progress; a coin with id -1 is neither counted nor saved.
	/// </summary>
	public int coinId = -1;

	protected override void Start()
	{
		base.Start();
		GameProgress.Instance.RegisterCoin(this);
	}

	public override void Collect()
	{
		base.Collect();
		GameProgress.Instance.CollectCoin(this);
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(coinId);
		writer.Write(collected);
	}

	public void Load(BinaryReader reader)
	{
		if (reader.ReadBoolean())
		{
			gameObject.SetActive(false);
			GameProgress.Instance.CollectCoin(this, false);
		}
	}
}
