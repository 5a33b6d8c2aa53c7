using UnityEngine;

/// <summary>
/// A checkpoint: touching it makes it the player's respawn point.
/// </summary>
public class RespawnPoint : MonoBehaviour
{
	void Start()
	{
		GetComponentInParent<LevelScreen>().RegisterRespawn(this);
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.enabled && collision.CompareTag("Player"))
		{
			collision.GetComponent<Player>().SetRespawnPoint(transform.position);
			GameProgress.Instance.SaveProgress(false);
		}
	}
}
