/*
 * Manages level files in the Levels folder under persistentDataPath: it scans them, selects one,
 * builds it in the scene, saves the editor's current level, creates empty levels, deletes them and
 * hands one to the upload UI. SearchForLevels fills files and the list UI. SelectLevel stores an
 * index into files that LoadLevel, DeleteLevel and UploadLevel then use, so a scan must come
 * first. objects and playerSpawn hold the level being saved or loaded, and they are the data
 * EditorSaveSystem writes and reads.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using ChromaCore.Game;
using System.Collections.Generic;

public class LevelDataStorer : MonoBehaviour
{
    public SerializableObject[] objects;
    public float[] playerSpawn;
    public string[] files;
    public ListController listController;
    public TMP_Text sLevelText;
    public GameObject sCanvas;

    public LevelSaver saver;

    public TMP_InputField nameField;

    public GameObject[] blockSet;
    public GameObject levelObj;
    [SerializeField] GameObject spawnObj;
    public int selectedLevel;

    public void Save(string path)
    {
        EditorSaveSystem.SaveData(this, path);
    }
    public void SaveLevel(bool quit = false)
    {
        StartCoroutine(SaveTheLevel(quit));
    }

    IEnumerator SaveTheLevel(bool exit)
    {
        if (exit)
        {
            // Before the saver's arrays are copied, objects is cleared, PrepareSave is called and
            // the end of the frame is awaited, so the file holds what the saver has at that point.
            objects = null;
            saver.PrepareSave();
            yield return new WaitForEndOfFrame();
            objects = saver.objects;
            playerSpawn = saver.playerSpawn;
            Save(Application.persistentDataPath + "/Levels/" + saver.levelName + ".level");

        }
        else
        {
            objects = null;
            saver.PrepareSave();
            yield return new WaitForEndOfFrame();
            objects = saver.objects;
            playerSpawn = saver.playerSpawn;            
            Save(Application.persistentDataPath + "/Levels/" + saver.levelName + ".level");
        }
        if (ChromaCore.Settings.SettingLoader.debugMode)
            Debug.Log("Saved level.\nPath: " + Application.persistentDataPath + "/Levels/" + saver.levelName + ".level");
    }

    IEnumerator CreateNewFile()
    {
        // A throwaway holder carrying no objects and a spawn at (0, 0) is written as the new file.
        LevelDataStorer tempData = new LevelDataStorer();

        float[] defaultSpawn = new float[2];
        defaultSpawn[0] = 0;
        defaultSpawn[1] = 0;

        tempData.objects = null;
        tempData.playerSpawn = defaultSpawn;

        yield return new WaitUntil(() => tempData.objects == null && tempData.playerSpawn == defaultSpawn);

        // An empty name field gives a file named ".level", which the rescan renames to
        // Unnamed.level.
        EditorSaveSystem.SaveData(tempData, Application.persistentDataPath + "/Levels/" + nameField.text + ".level");
        // Rescanning only once the file exists keeps the new level from being left out of the
        // list.
        yield return new WaitUntil(() => File.Exists(Application.persistentDataPath + "/Levels/" + nameField.text + ".level"));
        SearchForLevels();
    }

    /// <summary>
    /// Without a file, objects and playerSpawn keep their previous values. loadLevel has cleared
    /// them first, so it then builds an empty level with the spawn at (0, 0).
    /// </summary>
    public void LoadData(string path)
    {
        //Funny C# load/save
        if (File.Exists(path))
        {
            LevelData data = EditorSaveSystem.LoadData(path);

            objects = data.objects;
            playerSpawn = data.playerSpawn;

            if (ChromaCore.Settings.SettingLoader.debugMode)
                Debug.Log("Loaded level data");
        }
    }

    public void SearchForLevels()
    {
        string path = Application.persistentDataPath + "/Levels/";

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        DirectoryInfo dir = new DirectoryInfo(path);
        FileInfo[] info = dir.GetFiles("*.level");
        files = new string[info.Length];
        for (int i = 0; i < info.Length; i++)
        {
            files[i] = info[i].Name.Replace(".level", "");
            // A file named just ".level" gives an empty name, so it is moved to Unnamed.level;
            // MoveTo throws an IOException if that name already exists.
            if (files[i] == "")
            {
                info[i].MoveTo(path + "/Unnamed.level");
                files[i] = info[i].Name.Replace(".level", "");
            }
        }
        listController.LoadItems(files);
    }

    public void LoadLevel()
    {
        StartCoroutine(loadLevel());
    }
    public void UnloadLevel()
    {
        // Destroy takes effect at the end of the frame, so the child count stays fixed during this
        // loop and every child is reached.
        for(int i =0; i < levelObj.transform.childCount; i++)
        {
            Destroy(levelObj.transform.GetChild(i).gameObject);

        }
        objects = null;
        saver.objects = null;
        playerSpawn = null;

        
    }
    public void CreateLevel()
    {
        StartCoroutine(CreateNewFile());
    }

    IEnumerator loadLevel()
    {
        UnloadLevel();
        // Waiting for the deferred destroys to finish keeps old blocks from mixing with the new
        // ones.
        yield return new WaitUntil(() => levelObj.transform.childCount == 0);
        LoadData(Application.persistentDataPath + "/Levels/" + files[selectedLevel] + ".level");

        // The spawn marker goes under the object found by the LevelObject tag, while blocks go
        // under levelObj.
        Transform level = GameObject.FindGameObjectWithTag("LevelObject").transform;

        // A missing spawn, or one without exactly two values, falls back to (0, 0).
        if(playerSpawn == null || playerSpawn.Length != 2)
        {
            playerSpawn = new float[2];
            playerSpawn[1] = 0;
            playerSpawn[0] = 0;
        }
        Vector2 spawn = new Vector2(playerSpawn[0], playerSpawn[1]);
        GameObject tmpSpawn = Instantiate(spawnObj, spawn, Quaternion.identity);
        tmpSpawn.transform.SetParent(level);


        yield return new WaitForEndOfFrame();

        if (objects != null)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                // objId indexes blockSet, so it must be a valid prefab index.
                GameObject tmpObj = Instantiate(blockSet[objects[i].objId]);
                tmpObj.transform.SetParent(levelObj.transform);

                tmpObj.transform.SetPositionAndRotation(new Vector2(objects[i].xPos, objects[i].yPos), objects[i].rotation);
                // Tiled sprites keep the prefab's transform scale and take the stored scale as a
                // sprite size in units of that scale. For example, a prefab scale of (2, 2) with a
                // stored scale of (6, 2) gives a size of (3, 1).
                if (blockSet[objects[i].objId].GetComponent<SpriteRenderer>().drawMode == SpriteDrawMode.Tiled)
                {
                    Vector3 dSize = blockSet[objects[i].objId].transform.localScale;
                    Vector2 size = new Vector2(objects[i].xScale / dSize.x, objects[i].yScale / dSize.y);
                    tmpObj.GetComponent<SpriteRenderer>().size = size;

                }
                else
                {
                    tmpObj.transform.localScale = new Vector3(objects[i].xScale, objects[i].yScale, 1);
                }

                // Prefab ids 5, 4 and 2 carry a link id, which is copied into their ButtonObj, Key
                // or Door component.
                switch (objects[i].objId)
                {
                    case 5:
                        tmpObj.GetComponent<ButtonObj>().id = objects[i].specialId;
                        break;
                    case 4:
                        tmpObj.GetComponent<ChromaCore.Game.Key>().id = objects[i].specialId;
                        break;
                    case 2:
                        tmpObj.GetComponent<Door>().id = objects[i].specialId;
                        break;
                }
            }
        }
        // Recording the file name lets a later SaveLevel write back to the same file.
        saver.levelName = files[selectedLevel];
        sCanvas.SetActive(false);
        if (ChromaCore.Settings.SettingLoader.debugMode)
            Debug.Log("Level loaded." + "\nPath: " + Application.persistentDataPath + "/Levels/" + files[selectedLevel] + ".level");
    }

    public void SelectLevel(int id)
    {
        selectedLevel = id;
        sLevelText.text = files[selectedLevel];
    }

    public void DeleteLevel()
    {
        var level = Application.persistentDataPath + "/Levels/" + files[selectedLevel] + ".level";
        StartCoroutine(delete(level));
    }

    IEnumerator delete(string path)
    {
        File.Delete(path);
        // Rescanning after the file is gone keeps the deleted level out of the list.
        yield return new WaitUntil(() => !File.Exists(path));
        SearchForLevels();
    }

    private void Start()
    {
        SearchForLevels();
    }

    public void UploadLevel()
    {
        if (files == null)
            return;
        GlobalObjects.onlineLevelManager.levelName = files[selectedLevel];
        GlobalObjects.onlineLevelManager.OpenUploadLevelUI();
    }
}
