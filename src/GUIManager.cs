using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Holds the GUI: counters, the world map's icons and the audio mixer.
/// </summary>
public class GUIManager : MonoBehaviour
{
	private static GUIManager instance = null;
	public static GUIManager Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Is a GUI screen (a menu, the outro) shown over the game?
	/// </summary>
	public static bool guiShown = false;

	/// <summary>
	/// Set to keep the player from opening GUI screens.
	/// </summary>
	public bool blockGui = false;

	/// <summary>
	/// Collected and total coins.
	/// </summary>
	public Text coinsCounter;

	/// <summary>
	/// Collected and total gems.
	/// </summary>
	public Text gemsCounter;

	/// <summary>
	/// Bullets and clip size.
	/// </summary>
	public Text bulletsCounter;

	/// <summary>
	/// The player's place in the world map.
	/// </summary>
	public Image playerIcon;

	/// <summary>
	/// Parent of the level screens' completed icons in the world map.
	/// </summary>
	public GameObject completedIconsContainer;

	/// <summary>
	/// Mixer of the music and sound effects.
	/// </summary>
	public AudioMixer audioMixer;

	void Awake()
	{
		instance = this;
	}
}
