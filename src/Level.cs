/*
 * Data-only component holding a level's name, player spawn point and player size.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    public string levelName;
    public Vector2 playerSpawn;
    public Vector2 playerSize = new Vector2(1, 1);
}
