using System.IO;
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
        var path = Path.Combine(folder, "Levels", "Castle.level");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        var saved = JsonConvert.SerializeObject(level);
        File.WriteAllText(path, saved);
        var scene = EditorScene.Build();
        Engine.Frame();

        scene.ListItems()[0].GetComponent<LevelButton>().SelectLvl();
        scene.storer.LoadLevel();
        Engine.Frames(3);
        File.Delete(path);
        scene.storer.SaveLevel();
        Engine.Frame();

        Assert.Equal(6, scene.levelObj.transform.childCount);
        Assert.Equal(new Vector2(6, 2), scene.levelObj.transform.GetChild(1).GetComponent<SpriteRenderer>().size);
        Assert.Equal(saved, File.ReadAllText(path));
    }
}
