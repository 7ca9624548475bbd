// The start: does the engine's part for the level editor scene ("Online Levels") and clicks
// through it as the editor's UI would.
// Usage: dotnet run --project example -- FOLDER NAME...
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using ChromaCore.Game;
using ChromaCore.Settings;

/// <summary>
/// The objects of the "Online Levels" scene, as the scene holds them.
/// </summary>
public class EditorScene
{
    public LevelDataStorer storer;
    public GameObject levelObj, selectCanvas, content;
    public GameObject[] blockSet;

    public static EditorScene Build()
    {
        var scene = new EditorScene();
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("Editor Manager") { tag = "EditorManager" }.AddComponent<EditorCore>();
        scene.levelObj = new GameObject("Level") { tag = "LevelObject" };
        scene.selectCanvas = new GameObject("Select Canvas");
        scene.content = Child(scene.selectCanvas, "Content");

        var listItem = GameObject.Prefab("Level Item");
        listItem.AddComponent<LevelButton>();
        Child(listItem, "Text").AddComponent<TMP_Text>();

        scene.blockSet = new[] { Block("Ground"), Block("Wall"), Block("Door"), Block("Spike"), Block("Key"), Block("Button") };
        scene.blockSet[0].GetComponent<SpriteRenderer>().drawMode = SpriteDrawMode.Tiled;
        scene.blockSet[0].transform.localScale = new Vector3(0.5f, 0.5f, 1);
        scene.blockSet[2].tag = "Door";
        scene.blockSet[2].AddComponent<Door>();
        scene.blockSet[3].AddComponent<Obstacle>();
        scene.blockSet[4].AddComponent<Key>();
        scene.blockSet[5].AddComponent<Animator>();
        scene.blockSet[5].AddComponent<ButtonObj>();
        var spawn = GameObject.Prefab("Spawn");
        spawn.AddComponent<SpriteRenderer>();

        var save = new GameObject("Save");
        var list = save.AddComponent<ListController>();
        list.ContentPanel = scene.content;
        list.ListItemPrefab = listItem;
        scene.storer = save.AddComponent<LevelDataStorer>();
        list.dataStorer = scene.storer;
        scene.storer.listController = list;
        scene.storer.saver = save.AddComponent<LevelSaver>();
        scene.storer.sLevelText = Child(scene.selectCanvas, "Selected Level").AddComponent<TMP_Text>();
        scene.storer.nameField = Child(scene.selectCanvas, "Name Field").AddComponent<TMP_InputField>();
        scene.storer.sCanvas = scene.selectCanvas;
        scene.storer.blockSet = scene.blockSet;
        scene.storer.levelObj = scene.levelObj;
        scene.storer.Set("spawnObj", spawn);
        return scene;
    }

    static GameObject Block(string name)
    {
        var block = GameObject.Prefab(name);
        block.AddComponent<Block>().blockName = name;
        block.AddComponent<SpriteRenderer>();
        block.AddComponent<BoxCollider2D>();
        block.AddComponent<Dragger>();
        return block;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>The entries of the level list, as the screen shows them.</summary>
    public GameObject[] ListItems() =>
        Enumerable.Range(0, content.transform.childCount).Select(i => content.transform.GetChild(i).gameObject).ToArray();
}

public static class Program
{
    public static void Main(string[] args)
    {
        Engine.Reset("Menu", "Online Levels");
        Application.persistentDataPath = System.IO.Path.GetFullPath(args[0]);
        SettingLoader.debugMode = true;
        SceneManager.LoadScene("Online Levels");
        var scene = EditorScene.Build();
        Engine.Frame();

        foreach (var name in args.Skip(1))
        {
            scene.storer.nameField.text = name;
            scene.storer.CreateLevel();
            Engine.Frames(2);
        }

        var items = scene.ListItems();
        Console.WriteLine("Levels:");
        foreach (var item in items)
            Console.WriteLine("  " + item.GetComponentInChildren<TMP_Text>().text);

        foreach (var item in items)
        {
            scene.selectCanvas.SetActive(true);
            item.GetComponent<LevelButton>().SelectLvl();
            scene.storer.LoadLevel();
            Engine.Frames(3);
            Console.WriteLine("Level " + scene.storer.sLevelText.text + ":");
            for (int i = 0; i < scene.levelObj.transform.childCount; i++)
            {
                var obj = scene.levelObj.transform.GetChild(i);
                var id = obj.GetComponent<Door>()?.id ?? obj.GetComponent<Key>()?.id ?? obj.GetComponent<ButtonObj>()?.id;
                Console.WriteLine($"  {obj.gameObject.name} at {obj.position} scale {obj.localScale} id {(id.HasValue ? id.ToString() : "-")}");
            }
            scene.storer.SaveLevel();
            Engine.Frame();
        }
    }
}
