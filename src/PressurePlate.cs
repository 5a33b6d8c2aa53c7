using System.IO;
using UnityEngine;

/// <summary>
/// A plate that stays pressed once the player steps on it.
/// </summary>
public class PressurePlate : MonoBehaviour
{
	/// <summary>
	/// Used to identify the plate in the saved progress.
	/// </summary>
	public int plateId = -1;

	/// <summary>
	/// Has the player stepped on it?
	/// </summary>
	public bool isPressed = false;

	void Start()
	{
		GameProgress.Instance.RegisterPressurePlate(this);
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (!isPressed && collision.enabled && collision.CompareTag("Player"))
		{
			isPressed = true;
			GameProgress.Instance.ActivatePressurePlate(this);
		}
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(plateId);
		writer.Write(isPressed);
	}

	public void Load(BinaryReader reader)
	{
		isPressed = reader.ReadBoolean();
		if (isPressed)
		{
			GameProgress.Instance.ActivatePressurePlate(this, false);
		}
	}
}
