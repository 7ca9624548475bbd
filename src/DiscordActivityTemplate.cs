/*
 * Asset holding the state, details and small-image fields for one Discord rich presence entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DiscordActivityTemplate", menuName = "ChromaCore/DiscordActivityTemplate", order = 0)]
public class DiscordActivityTemplate : ScriptableObject
{
    public string state;
    public string details;
    public string smallImage;
    public string smallText;
}
