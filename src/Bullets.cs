/// <summary>
/// Ammo: gives the player a clip of bullets and comes back when the player leaves its level screen.
/// </summary>
public class Bullets : Collectible
{
	protected override void Start()
	{
		base.Start();
		levelScreen.RegisterBulletsCollectible(this);
	}

	public override void Collect()
	{
		base.Collect();
		GameProgress.Instance.Bullets += GameProgress.Instance.bulletClip;
	}

	public void Respawn()
	{
		collected = false;
		gameObject.SetActive(true);
	}
}
