using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine with the given scene active, its own data folders, and the log captured.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string folder = Directory.CreateTempSubdirectory("game-test").FullName;
    protected readonly StringWriter log = new StringWriter(), errors = new StringWriter();
    readonly TextWriter stdout = Console.Out, stderr = Console.Error;

    protected EngineTest(string scene = "Online Levels")
    {
        Engine.Reset("Menu", "Level 1", "Online Levels");
        Application.persistentDataPath = folder;
        Application.temporaryCachePath = Directory.CreateDirectory(Path.Combine(folder, "cache")).FullName;
        SceneManager.LoadScene(scene);
        Console.SetOut(log);
        Console.SetError(errors);
    }

    /// <summary>The sound system as the scene holds it: a Sounds with six sources, registered on Awake.</summary>
    protected static ChromaCore.Player.Sounds SoundSystem()
    {
        var obj = new GameObject("Sounds");
        obj.SetActive(false);
        var sounds = obj.AddComponent<ChromaCore.Player.Sounds>();
        sounds.sounds = new AudioSource[6];
        for (int i = 0; i < 6; i++) sounds.sounds[i] = obj.AddComponent<AudioSource>();
        obj.SetActive(true);
        return sounds;
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Console.SetError(stderr);
        Directory.Delete(folder, true);
    }
}
