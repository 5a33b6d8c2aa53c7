using UnityEngine;

/// <summary>
/// The player character; tagged "Player", with a Collider2D that touches the level objects.
/// </summary>
public class Player : MonoBehaviour
{
	/// <summary>
	/// Where the player comes back to; its start position until a checkpoint sets it.
	/// </summary>
	public Vector3 respawnPoint;

	/// <summary>
	/// Set while the player is dying (or in the outro), so it can't attack.
	/// </summary>
	public bool isDying = false;

	void Awake()
	{
		respawnPoint = transform.position;
	}

	public void SetRespawnPoint(Vector3 point)
	{
		respawnPoint = point;
	}

	public void Respawn()
	{
		transform.position = respawnPoint;
		isDying = false;
	}
}
