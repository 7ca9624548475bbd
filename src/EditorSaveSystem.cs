using System.IO;
using Newtonsoft.Json;

/// <summary>
/// Level files are the JSON of a LevelData.
/// </summary>
public static class EditorSaveSystem
{
    public static void SaveData(LevelDataStorer data, string path)
    {
        File.WriteAllText(path, JsonConvert.SerializeObject(new LevelData(data)));
    }

    public static LevelData LoadData(string path)
    {
        return JsonConvert.DeserializeObject<LevelData>(File.ReadAllText(path));
    }
}
