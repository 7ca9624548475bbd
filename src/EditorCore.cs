using UnityEngine;

/// <summary>
/// Editor state, on the object tagged EditorManager.
/// </summary>
public class EditorCore : MonoBehaviour
{
    public enum Mode
    {
        move
    }

    public Mode currentMode;
}
