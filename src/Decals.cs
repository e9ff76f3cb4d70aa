using UnityEngine;

/// <summary>
/// The scene's decal holder, found by tag Decals. Nothing is called on it.
/// </summary>
public class Decals : MonoBehaviour
{
}
