using UnityEngine;

/// <summary>
/// Something the player picks up by touching it; base of coins, chests, pots, amulets and ammo.
/// A plain Collectible is a key, one of a level screen's extra collectibles.
/// </summary>
public class Collectible : MonoBehaviour
{
	/// <summary>
	/// Has the player already picked it up?
	/// </summary>
	public bool collected = false;

	protected LevelScreen levelScreen;

	protected virtual void Start()
	{
		//Level objects are children of their level screen.
		levelScreen = GetComponentInParent<LevelScreen>();
		levelScreen.RegisterCollectible(this);
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.enabled && collision.CompareTag("Player"))
		{
			Collect();
		}
	}

	public virtual void Collect()
	{
		collected = true;
		gameObject.SetActive(false);
		levelScreen.UpdateGUIIcons();
	}
}
