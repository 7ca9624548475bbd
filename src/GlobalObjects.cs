using UnityEngine;
using UnityEngine.UI;
using ChromaCore.Player;

/// <summary>
/// Scene objects that register themselves on Awake so other scripts can reach them.
/// </summary>
public static class GlobalObjects
{
    public static Sounds soundSystem;
    public static GameObject msgBoxPrefab;
    public static Button msgButtonPrefab;
    public static OnlineLevelManager onlineLevelManager;
}
