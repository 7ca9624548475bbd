/*
 * Checks that the Discord controller writes one activity line per scene to its log while a process
 * named Discord runs. It also checks that a scene beyond its templates logs an error, that a
 * second controller gets no client and is dropped on the next scene load, and that a controller
 * does not survive when no such process runs.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DiscordTests : EngineTest
{
    public DiscordTests() : base("Menu") { }

    static DiscordController Controller(params (string details, string state)[] texts)
    {
        // The object is filled while inactive and then activated, so the controller starts with
        // its templates and file logging already set.
        var obj = new GameObject("Discord") { tag = "DiscordController" };
        obj.SetActive(false);
        var controller = obj.AddComponent<DiscordController>();
        controller.logToFile = true;
        controller.activities = new DiscordActivityTemplate[texts.Length];
        for (int i = 0; i < texts.Length; i++)
            controller.activities[i] = new DiscordActivityTemplate { details = texts[i].details, state = texts[i].state };
        obj.SetActive(true);
        return controller;
    }

    [Fact]
    public void PresenceFollowsTheScenesWhileDiscordRuns()
    {
        var sleep = Path.Combine(folder, "Discord");
        // A copy of sleep named Discord gives a running process with that name for 60 seconds; the
        // finally block kills it.
        File.Copy("/bin/sleep", sleep);
        File.SetUnixFileMode(sleep, UnixFileMode.UserRead | UnixFileMode.UserExecute);
        var discord = Process.Start(sleep, "60");
        var logFile = Path.Combine(folder, "Discord.log");
        try
        {
            var controller = Controller(("In the menu", "Idle"), ("Level 1", "Playing"));
            Engine.Frames(2);
            Assert.Equal("Discord:Debug - Activity: In the menu / Idle\n", File.ReadAllText(logFile));

            SceneManager.LoadScene("Level 1");
            Engine.Frame();
            Assert.Equal("Discord:Debug - Activity: In the menu / Idle\nDiscord:Debug - Activity: Level 1 / Playing\n", File.ReadAllText(logFile));
            SceneManager.LoadScene("Online Levels");
            Engine.Frame();
            Assert.True(controller);
            // Online Levels is the third scene, but only two templates exist, so an error is
            // logged and the log keeps its last line.
            Assert.Contains("Scene index is greater", errors.ToString());
            Assert.EndsWith("Level 1 / Playing\n", File.ReadAllText(logFile));

            var second = Controller(("Other", "Other"));
            Engine.Frame();
            Assert.True(second && second.discord == null);
            SceneManager.LoadScene("Menu");
            Assert.False(second);
            Assert.True(controller);
            UnityEngine.Object.Destroy(controller.gameObject);
        }
        finally
        {
            discord.Kill();
            discord.WaitForExit();
        }
        Engine.Frame();
        var withoutClient = Controller(("In the menu", "Idle"));
        Engine.Frame();
        Assert.False(withoutClient);
    }
}
