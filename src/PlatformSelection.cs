using UnityEngine;

/// <summary>
/// The start menu of the "Game" scene: a title, then the selection.
/// </summary>
public class PlatformSelection : MonoBehaviour
{
	/// <summary>
	/// Show the selection when the scene starts.
	/// </summary>
	public static bool showSelection = false;

	/// <summary>
	/// Skip the title when the scene starts.
	/// </summary>
	public static bool straightToSelection = false;

	/// <summary>
	/// The selection, hidden until shown.
	/// </summary>
	public GameObject selection;

	/// <summary>
	/// The title shown before the selection.
	/// </summary>
	public GameObject title;

	void Start()
	{
		if (showSelection)
		{
			selection.SetActive(true);
		}

		if (straightToSelection)
		{
			title.SetActive(false);
		}
	}

	public static void SaveSettings()
	{
		PlayerPrefs.Save();
	}
}
