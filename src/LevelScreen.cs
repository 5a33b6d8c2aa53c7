using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base class for level screens.
/// </summary>
public class LevelScreen : MonoBehaviour
{
	/// <summary>
	/// Used for identify the level for save progress.
	/// </summary>
	public int levelId = -1;

	/// <summary>
	/// Damagers in the level.
	/// </summary>
	public List<Damager> enemies;

	/// <summary>
	/// Ammo collectibles in the level.
	/// </summary>
	public List<Bullets> bullets;

	/// <summary>
	/// Other respawnable objects in the level.
	/// </summary>
	public List<Respawnable> respawnObjects;

	/// <summary>
	/// Normal collectibles in the level (all normal collectibles, except ammo).
	/// </summary>
	public List<Collectible> collectibles;

	/// <summary>
	/// Collectibles that are not normal collectaibles, ammo or gems, like a key.
	/// </summary>
	public Collectible[] extraCollectibles;

	/// <summary>
	/// Checkpoints in the level.
	/// </summary>
	public List<RespawnPoint> respawns;

    /// <summary>
    /// Fog cover of the minimap related to this level.
    /// </summary>
    public GameObject minimapCellFog;

	/// <summary>
	/// Has the player already been here? (fog will be uncovered)
	/// </summary>
	public bool visited = false;


	/// <summary>
	/// Chest collectible in the level.
	/// </summary>
	public Chest chest;

	/// <summary>
	/// Icon for the chest in GUI.
	/// </summary>
	public GameObject chestIcon;

	/// <summary>
	/// Completed level icon.
	/// </summary>
	public GameObject completedIcon;

	/// <summary>
	/// Whether this level screen shows a completed icon in the map once all of its collectibles are collected.
	/// </summary>
	public bool hasCompletedIcon = true;

	/// <summary>
	/// The player icon in the map will be offseted by this amount.
	/// You can use this to offset it in case the icon container object needs to be moved to center the icon.
	/// </summary>
	public Vector3 playerIconOffset = Vector3.zero;

	/// <summary>
	/// Music tags to change the music from the music manager to accompany upon entering this screen.
	/// </summary>
	public MusicManager.MusicTag[] musicTags;

    /// <summary>
    /// Should be used if this level screen has an id that should not be changed automatically after added/removed from the project.
    /// </summary>
	public bool lockedId = false;


	protected Vector2 myPos;

	void Awake()
	{
		CameraFollow.ScreenChange += OnScreenChange;

		myPos = new Vector2(transform.position.x, transform.position.y);

		// Lists are recreated here, so anything assigned in the inspector is discarded and only
		// objects that call the Register methods after Awake are tracked.
		enemies = new List<Damager>();
		bullets = new List<Bullets>();
		respawnObjects = new List<Respawnable>();
		collectibles = new List<Collectible>();

		respawns = new List<RespawnPoint>();
	}

	void Start()
	{
		if (completedIcon != null)
		{
			if (hasCompletedIcon)
			{
				//We create a copy of the completed icon to avoid modifying our prefab.
				completedIcon = Instantiate(completedIcon);

                //Move the completed icon to the world map object.
                completedIcon.transform.SetParent(GUIManager.Instance.completedIconsContainer.transform);

				//Move the completed icon to the correct cell so it doesn't end up in 0,0.
				completedIcon.GetComponent<Image>().rectTransform.position = minimapCellFog.GetComponent<Image>().rectTransform.position + new Vector3(4, -3, 0);

				completedIcon.SetActive(false);

				//Wait a few frames so all level screen objects are registered, all gui icons updated and then check if we can show the completed icon.
				StartCoroutine(DelayedUpdateGUIIcons());
			}
		}
		else
		{
			Debug.LogWarning("Missing completed icon from level screen: " + gameObject.name);
			hasCompletedIcon = false;
		}

		// Registration must stay the last step of Start: GameProgress reads
		// completedIcon.activeInHierarchy here, and the icon was just deactivated above.
		GameProgress.Instance.RegisterLevelScreen(this);
	}


	public void RegisterEnemy(Damager enemy)
	{
		// Each Register method ignores duplicates, so an object registering twice is still
		// processed once on leave or enter.
		if (!enemies.Contains(enemy))
		{
			enemies.Add(enemy);
		}
	}

	public void RegisterBulletsCollectible(Bullets bulletsCollectible)
	{
		if (!bullets.Contains(bulletsCollectible))
		{
			bullets.Add(bulletsCollectible);
		}
	}

	public void RegisterRespawnable(Respawnable respawnableObj)
	{
		if (!respawnObjects.Contains(respawnableObj))
		{
			respawnObjects.Add(respawnableObj);
		}
	}

	public void RegisterCollectible(Collectible collectible)
	{
		if (!collectibles.Contains(collectible))
		{
			collectibles.Add(collectible);
		}
	}

	public void RegisterRespawn(RespawnPoint respawn)
	{
		if (!respawns.Contains(respawn))
		{
			respawns.Add(respawn);
		}
	}

	//Listen to screen changes and disable/enable enemies and collectibles to save performance.
	protected void OnScreenChange(Vector2 oldPos, Vector2 newPos)
	{
		// A squared distance under 0.1 (a distance under about 0.316 units) treats the camera
		// position as this screen, which tolerates float error in the camera target.
		if ((myPos - oldPos).SqrMagnitude() < 0.1f)
		{
			// Leave is handled before enter so that, when old and new positions both match this
			// screen, enemies and respawns reset before they are enabled again.
			OnLeaveScreen(oldPos);
		}

		if ((myPos - newPos).SqrMagnitude() < 0.1f)
		{
			OnEnterScreen();
		}
	}

	private void OnEnterScreen()
	{
		visited = true;
		GameProgress.Instance.VisitLevelScreen(this);

		if (minimapCellFog != null)
		{
			minimapCellFog.SetActive(false);
		}

		foreach (Respawnable respawnObject in respawnObjects)
		{
			respawnObject.OnLevelScreenEnter();
		}

		// Runs after the fog is hidden, because the completed check below treats an active fog
		// cell as not completed.
		UpdateGUIIcons(true);

		// The tag array is handed over as is, so a null or empty array reaches the music manager
		// unchanged.
		MusicManager.Instance.currentTags = musicTags;

		// Checkpoints are enabled only while the player is in this screen and disabled again on
		// leave.
		ActivateRespawns(true);
	}

	//Update chest icon in gui if we need to and if completed icon was visible.
	public void UpdateGUIIcons(bool updatePlayerIcon = false)
	{
		if (updatePlayerIcon)
		{
			//Place player icon in the world map.
			GUIManager.Instance.playerIcon.rectTransform.position =
				minimapCellFog.GetComponent<Image>().rectTransform.position + playerIconOffset;
		}

		if (chest != null && chestIcon != null)
		{
			chestIcon.SetActive(!chest.collected);

			//If this is a chest level screen and the chest hasn't been collected and there's a gem count counter active, we move the player icon to the left because it could be colliding with the gems count.
			if (updatePlayerIcon && !chest.collected && chestIcon.transform.parent.gameObject.activeSelf)
			{
				//Move the player icon to the left if it's too close to the chest icon (hardcoding for this).
				GUIManager.Instance.playerIcon.rectTransform.position =
					GUIManager.Instance.playerIcon.rectTransform.position + new Vector3(-3, 0, 0);
			}
		}

		if (hasCompletedIcon)
		{
			// An unvisited screen (fog still active) can never show as completed, whatever its
			// collectibles.
			bool completed = !minimapCellFog.activeSelf;

			foreach (Collectible collectible in collectibles)
			{
				if (!collectible.collected)
				{
					// Ammo is excluded by exact type, so a subclass of Bullets would still block
					// completion.
					if (collectible.GetType() != typeof(Bullets))
					{
						completed = false;
						break;
					}
				}
			}

			// extraCollectibles is not recreated in Awake, so it must be assigned in the inspector
			// when hasCompletedIcon is true.
			foreach (Collectible extraCollectible in extraCollectibles)
			{
				if (!extraCollectible.collected)
				{
					completed = false;
					break;
				}
			}

			// Also hides the icon again if a collectible is found uncollected later.
			completedIcon.SetActive(completed);

			//If this room is completed and we already know all rooms that need to be completed are visited, all map checked.
			if (completed)
			{
				GameProgress.Instance.CheckAllMapChecked();
			}
		}
	}

	IEnumerator DelayedUpdateGUIIcons()
	{
		// Four frames gives other objects' Start methods time to register with this screen and
		// load their collected state before completion is judged.
		for (int i = 0; i < 4; i++)
		{
			yield return null;
		}

		UpdateGUIIcons();
	}

	private void OnLeaveScreen(Vector2 oldPos)
	{
		foreach (Damager enemy in enemies)
		{
			// Enemies and ammo are reset on leave, so they are back in place the next time the
			// player enters.
			enemy.Respawn();
		}

		foreach (Bullets bulletsCollectible in bullets)
		{
			bulletsCollectible.Respawn();
		}

		foreach (Respawnable respawnObject in respawnObjects)
		{
			respawnObject.OnLevelScreenExit();
		}

		ActivateRespawns(false);
	}

	public void ActivateRespawns(bool activate)
	{
		foreach (RespawnPoint respawn in respawns)
		{
			respawn.gameObject.SetActive(activate);
		}
	}


	void OnDestroy()
	{
		// The event is static, so without this unsubscribe a destroyed screen would still receive
		// screen changes.
		CameraFollow.ScreenChange -= OnScreenChange;
	}


	//Generate a unique level id while editing the level.
	void OnValidate()
	{
		// Runs in the editor whenever the component changes; unless lockedId is set, the id is
		// recomputed each time.
		GenerateId();
	}

	void Reset()
	{
		GenerateId();
	}

	private void GenerateId()
	{
        if (lockedId)
        {
            return;
        }

        // Reset to -1 first so this screen's own old id does not count as taken; the search then
        // picks the lowest id not used by any screen, e.g. ids {0,1,3} give 2.
        levelId = -1;

        var levels = FindObjectsOfType<LevelScreen>();
		int possibleId = 0;
		while (levelId == -1)
		{
			bool foundValidId = false;

			foreach (LevelScreen level in levels)
			{
				if (possibleId == level.levelId)
				{
					foundValidId = true;
					break;
				}
			}

			if (!foundValidId)
			{
				levelId = possibleId;
				break;
			}

			possibleId++;
		}
	}

	public void Save(BinaryWriter writer)
	{
		// The id is written here but read by GameProgress before Load is called, so Load reads
		// only the visited flag.
		writer.Write(levelId);
		writer.Write(visited);
	}

	public void Load(BinaryReader reader)
	{
		visited = reader.ReadBoolean();

		if (visited)
		{
			if (minimapCellFog != null)
			{
				minimapCellFog.SetActive(false);
			}

            // false avoids marking the progress dirty while it is still being loaded.
            GameProgress.Instance.VisitLevelScreen(this, false);
		}
	}
}
