using System;

[Serializable]
public class LevelData
{
    public SerializableObject[] objects;
    public float[] playerSpawn;

    public LevelData() { }

    public LevelData(LevelDataStorer data)
    {
        objects = data.objects;
        playerSpawn = data.playerSpawn;
    }
}
