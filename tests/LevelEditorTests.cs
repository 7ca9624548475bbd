/*
 * Drives the editor scene built by EditorScene through its storer and level buttons, stepping
 * engine frames before each check. A saved level file loads and saves back unchanged. Levels are
 * created, listed, selected, deleted and unloaded, both on disk and in the list. Blocks follow the
 * mouse only in this fixture's Online Levels scene, and outlines place their corners from size,
 * scale, position and rotation.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class LevelEditorTests : EngineTest
{
    [Fact]
    public void LoadingAndSavingALevelGivesBackTheSameLevel()
    {
        var level = new LevelData
        {
            objects = new[]
            {
                new SerializableObject(new Vector2(1.5f, -2), new Vector2(3, 1), Quaternion.identity, 0),
                new SerializableObject(new Vector2(4, 1), new Vector2(1, 2), new Quaternion(0, 0, 0.70710677f, 0.70710677f), 2, 7),
                new SerializableObject(new Vector2(5, 1), new Vector2(1, 1), Quaternion.identity, 4, 3),
                new SerializableObject(new Vector2(6, 0), new Vector2(2, 1), Quaternion.identity, 5, 7),
                new SerializableObject(new Vector2(-3, 0), new Vector2(1, 1), Quaternion.identity, 1),
            },
            playerSpawn = new[] { 2.5f, 3 },
        };
        // Levels live in a Levels subfolder of the per-test persistentDataPath, with the .level
        // extension.
        var path = Path.Combine(folder, "Levels", "Castle.level");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        var saved = JsonConvert.SerializeObject(level);
        File.WriteAllText(path, saved);
        var scene = EditorScene.Build();
        Engine.Frame();

        scene.ListItems()[0].GetComponent<LevelButton>().SelectLvl();
        scene.storer.LoadLevel();
        Engine.Frames(3);
        // The file is removed before saving, so the comparison below can only see what SaveLevel
        // writes.
        File.Delete(path);
        scene.storer.SaveLevel();
        Engine.Frame();

        // Five objects give six children; the empty level in the next test loads as one child, so
        // one child is there without any object.
        Assert.Equal(6, scene.levelObj.transform.childCount);
        Assert.Equal(new Vector2(6, 2), scene.levelObj.transform.GetChild(1).GetComponent<SpriteRenderer>().size);
        // Byte equality with the first serialization shows the round trip keeps every field, its
        // order and its number formatting.
        Assert.Equal(saved, File.ReadAllText(path));
    }

    [Fact]
    public void LevelsAreListedCreatedSelectedDeletedAndUnloaded()
    {
        var scene = EditorScene.Build();
        string Text(GameObject item) => item.GetComponentInChildren<TMPro.TMP_Text>().text;
        Engine.Frame();
        Assert.True(Directory.Exists(Path.Combine(folder, "Levels")));
        Assert.Empty(scene.ListItems());

        scene.storer.nameField.text = "Alpha";
        scene.storer.CreateLevel();
        Engine.Frames(2);
        // An empty name still creates a level, listed as Unnamed.
        scene.storer.nameField.text = "";
        scene.storer.CreateLevel();
        Engine.Frames(2);
        var items = scene.ListItems();
        Assert.Equal(new[] { "Alpha", "Unnamed" }, items.Select(Text).OrderBy(t => t));
        // Each button's id indexes storer.files, which must hold the same name the button shows.
        Assert.All(items, item => Assert.Equal(Text(item), scene.storer.files[item.GetComponent<LevelButton>().id]));
        // A new level is written with null objects and a spawn at the origin.
        Assert.Equal("{\"objects\":null,\"playerSpawn\":[0.0,0.0]}", File.ReadAllText(Path.Combine(folder, "Levels", "Alpha.level")));

        var alpha = items.First(item => Text(item) == "Alpha");
        alpha.GetComponent<LevelButton>().SelectLvl();
        Assert.Equal("Alpha", scene.storer.sLevelText.text);
        scene.storer.LoadLevel();
        Engine.Frames(3);
        Assert.Equal(1, scene.levelObj.transform.childCount);
        scene.storer.UnloadLevel();
        Engine.Frame();
        Assert.Equal(0, scene.levelObj.transform.childCount);

        scene.storer.DeleteLevel();
        Engine.Frames(2);
        Assert.False(File.Exists(Path.Combine(folder, "Levels", "Alpha.level")));
        Assert.Equal(new[] { "Unnamed" }, scene.ListItems().Select(Text));
    }

    [Fact]
    public void BlocksAreDraggedWithTheMouseOnlyInTheEditor()
    {
        var scene = EditorScene.Build();
        // The stub camera maps the mouse by adding its own position, so (2.5, 3.5) becomes (2.5,
        // 3.5, -10). Dragging to (5, 5) keeps the half-unit grab offset from the block at (2, 3)
        // and its z of 0, giving (4.5, 4.5, 0).
        Camera.main.transform.position = new Vector3(0, 0, -10);
        var block = Object.Instantiate(scene.blockSet[1]);
        block.transform.position = new Vector3(2, 3, 0);
        Input.mousePosition = new Vector3(2.5f, 3.5f, 0);
        block.SendMessage("OnMouseDown");
        Input.mousePosition = new Vector3(5, 5, 0);
        block.SendMessage("OnMouseDrag");
        Assert.Equal(new Vector3(4.5f, 4.5f, 0), block.transform.position);

        // In Level 1 a Dragger ignores the same mouse events, and the box stays at the origin.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level 1");
        block = new GameObject("Box");
        block.AddComponent<Dragger>();
        block.SendMessage("OnMouseDown");
        Input.mousePosition = new Vector3(8, 8, 0);
        block.SendMessage("OnMouseDrag");
        Assert.Equal(Vector3.zero, block.transform.position);
    }

    [Fact]
    public void OutlinesFollowTheirObjects()
    {
        var linePrefab = GameObject.Prefab("Line");
        linePrefab.AddComponent<LineRenderer>();
        var tiled = new GameObject("Ground");
        var sprite = tiled.AddComponent<SpriteRenderer>();
        (sprite.drawMode, sprite.size) = (SpriteDrawMode.Tiled, new Vector2(3, 2));
        tiled.transform.localScale = new Vector3(2, 2, 1);
        tiled.transform.position = new Vector3(1, 1, 0);
        var selection = tiled.AddComponent<DrawSelectionBox>();
        selection.Set("linePrefab", linePrefab);
        var plain = new GameObject("Wall");
        plain.AddComponent<SpriteRenderer>();
        plain.transform.localScale = new Vector3(2, 1, 1);
        plain.AddComponent<DrawSelectionBox>().Set("linePrefab", linePrefab);
        var collider = new GameObject("Spike");
        collider.AddComponent<DrawBoxCollider2D>().Set("linePrefab", linePrefab);
        collider.GetComponent<BoxCollider2D>().size = new Vector2(2, 1);
        var custom = new GameObject("Portal");
        var customBox = custom.AddComponent<DrawSelectionBox>();
        customBox.Set("linePrefab", linePrefab);
        (customBox.overridePositions, customBox.customPositions, customBox.enable) = (true, new[] { new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(-1, 0, 0), new Vector3(0, -1, 0) }, true);
        LineRenderer Line(GameObject obj) => obj.GetComponentInChildren<LineRenderer>();
        Engine.Frame();
        // Outlines stay hidden until enable is set.
        Assert.False(Line(tiled).enabled);

        selection.enable = plain.GetComponent<DrawSelectionBox>().enable = true;
        collider.transform.position = new Vector3(1, 0, 0);
        collider.transform.rotation = new Quaternion(0, 0, 0.70710677f, 0.70710677f);
        Engine.Frame();
        Assert.True(Line(tiled).enabled);
        // The tiled size 3 by 2 times scale 2 gives half extents 3 and 2 around (1, 1), so corners
        // run anticlockwise from (4, 3). The plain wall gets half extents 1 and 0.5 from its scale
        // (2, 1), and custom positions pass through as given.
        Assert.Equal(new[] { new Vector3(4, 3, 0), new Vector3(-2, 3, 0), new Vector3(-2, -1, 0), new Vector3(4, -1, 0) }, Line(tiled).positions);
        Assert.Equal(new[] { new Vector3(1, 0.5f, 0), new Vector3(-1, 0.5f, 0), new Vector3(-1, -0.5f, 0), new Vector3(1, -0.5f, 0) }, Line(plain).positions);
        Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(-1, 0, 0), new Vector3(0, -1, 0) }, Line(custom).positions);
        // The 2 by 1 box's first corner (1, 0.5), turned a quarter turn about z, gives (-0.5, 1),
        // and moving it by (1, 0) gives (0.5, 1). Rounding to four places absorbs the float error
        // of the rotation.
        var corner = Line(collider).positions[0];
        Assert.Equal((0.5f, 1f), ((float)System.Math.Round(corner.x, 4), (float)System.Math.Round(corner.y, 4)));
    }
}
