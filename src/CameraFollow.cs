using System;
using UnityEngine;

/// <summary>
/// The camera: shows the level screen the player is in and tells the level screens when it changes.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	/// <summary>
	/// Raised with the old and the new screen's centre when the camera moves to another screen, and
	/// once in its first frame with the starting screen as both.
	/// </summary>
	public static event Action<Vector2, Vector2> ScreenChange;

	/// <summary>
	/// Size of a level screen; screens are centred on whole multiples of it.
	/// </summary>
	public Vector2 screenSize = new Vector2(20, 12);

	protected Vector2 currentScreen;
	protected bool started = false;

	void LateUpdate()
	{
		Vector3 playerPos = GameProgress.Instance.player.transform.position;
		Vector2 screen = new Vector2(Mathf.Round(playerPos.x / screenSize.x) * screenSize.x, Mathf.Round(playerPos.y / screenSize.y) * screenSize.y);

		if (!started || (screen - currentScreen).SqrMagnitude() > 0.1f)
		{
			Vector2 oldScreen = started ? currentScreen : screen;
			started = true;
			currentScreen = screen;
			transform.position = new Vector3(screen.x, screen.y, transform.position.z);

			if (ScreenChange != null)
			{
				ScreenChange(oldScreen, screen);
			}
		}
	}
}
