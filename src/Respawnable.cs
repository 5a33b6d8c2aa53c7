using UnityEngine;

/// <summary>
/// An object (a moving platform, a falling block) that is put back where it started when the player
/// leaves its level screen, and is only active while the player is there.
/// </summary>
public class Respawnable : MonoBehaviour
{
	protected Vector3 startPosition;

	void Start()
	{
		startPosition = transform.position;
		GetComponentInParent<LevelScreen>().RegisterRespawnable(this);
	}

	public void OnLevelScreenExit()
	{
		transform.position = startPosition;
		gameObject.SetActive(false);
	}

	public void OnLevelScreenEnter()
	{
		gameObject.SetActive(true);
	}
}
