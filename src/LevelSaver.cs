using System;
using System.Collections.Generic;
using UnityEngine;
using ChromaCore.Game;

/// <summary>
/// Turns the children of the level object back into save data, the inverse of
/// LevelDataStorer.loadLevel. The one child without a Block is the spawn.
/// </summary>
public class LevelSaver : MonoBehaviour
{
    public SerializableObject[] objects;
    public float[] playerSpawn;
    public string levelName;

    public void PrepareSave()
    {
        LevelDataStorer dataStorer = GameObject.Find("Save").GetComponent<LevelDataStorer>();
        Transform level = dataStorer.levelObj.transform;
        List<SerializableObject> saved = new List<SerializableObject>();

        for (int i = 0; i < level.childCount; i++)
        {
            Transform child = level.GetChild(i);
            Block block = child.GetComponent<Block>();
            if (block == null)
            {
                playerSpawn = new float[] { child.position.x, child.position.y };
                continue;
            }

            int objId = Array.FindIndex(dataStorer.blockSet, b => b.GetComponent<Block>().blockName == block.blockName);
            GameObject prefab = dataStorer.blockSet[objId];
            Vector2 scale = child.localScale;
            if (prefab.GetComponent<SpriteRenderer>().drawMode == SpriteDrawMode.Tiled)
            {
                Vector2 size = child.GetComponent<SpriteRenderer>().size;
                scale = new Vector2(size.x * prefab.transform.localScale.x, size.y * prefab.transform.localScale.y);
            }

            int specialId = -1;
            switch (objId)
            {
                case 5:
                    specialId = child.GetComponent<ButtonObj>().id;
                    break;
                case 4:
                    specialId = child.GetComponent<Key>().id;
                    break;
                case 2:
                    specialId = child.GetComponent<Door>().id;
                    break;
            }
            saved.Add(new SerializableObject(child.position, scale, child.rotation, objId, specialId));
        }
        objects = saved.ToArray();
    }
}
