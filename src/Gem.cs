using UnityEngine;

/// <summary>
/// A gem; chests hold them and GameProgress counts them.
/// </summary>
public class Gem : MonoBehaviour
{
}
