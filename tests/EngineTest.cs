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

    public void Dispose()
    {
        Console.SetOut(stdout);
        Console.SetError(stderr);
        Directory.Delete(folder, true);
    }
}
