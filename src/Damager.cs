using UnityEngine;

/// <summary>
/// An enemy; put back where it started when the player leaves its level screen.
/// </summary>
public class Damager : MonoBehaviour
{
	protected Vector3 startPosition;

	void Start()
	{
		startPosition = transform.position;
		GetComponentInParent<LevelScreen>().RegisterEnemy(this);
	}

	public void Respawn()
	{
		transform.position = startPosition;
		gameObject.SetActive(true);
	}
}
