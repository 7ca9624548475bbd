using UnityEngine;

public class EditorTester : MonoBehaviour
{
    /// <summary>
    /// Ends the playtest by removing the player.
    /// </summary>
    public static void EndPlaytest()
    {
        Destroy(ChromaCore.Player.Manager.player);
    }
}
