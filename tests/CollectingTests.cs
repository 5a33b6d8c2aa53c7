using Xunit;

public class CollectingTests
{
	[Fact]
	public void TouchedObjectsAreCollectedOnceAndCounted()
	{
		Play.NewGame();
		Play.Do("touch Coin0", "touch Pot", "touch Ammo", "go 20 0", "touch CoinChest", "touch Amulet", "go 40 0", "touch GemChest", "touch Coin0");

		Assert.Equal("3/7", GUIManager.Instance.coinsCounter.text);
		Assert.Equal("1/1", GUIManager.Instance.gemsCounter.text);
		Assert.Equal("7/2", GUIManager.Instance.bulletsCounter.text);
		Assert.True(Play.Find<Amulet>("Amulet").collected);
		Assert.False(Play.Find<Coin>("Coin0").gameObject.activeSelf);
	}
}
