/*
 * Drives the main menu and the scene loader on a simulated engine and checks what they change. One
 * test gives a MainMenu three hidden panels with Animators and walks its numbered button events.
 * The other gives a SceneM a fade object and follows the startup settings, the delayed scene
 * switch and the cleanup after loading.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : EngineTest
{
    public MenuTests() : base("Menu") { }

    [Fact]
    public void MenuButtonsOpenAndCloseThePanelsAndQuit()
    {
        var menu = new GameObject("Main Menu").AddComponent<MainMenu>();
        GameObject Panel(string name)
        {
            var panel = new GameObject(name);
            panel.AddComponent<Animator>();
            panel.SetActive(false);
            return panel;
        }
        menu.settingScreen = Panel("Settings");
        menu.modeScreen = Panel("Mode");
        menu.infoScreen = Panel("Info");

        // Each pair is an opening button and its panel; closing uses the next number, so the pairs
        // are 2/3, 5/6 and 7/8.
        foreach (var (open, panel) in new[] { (2, menu.settingScreen), (5, menu.modeScreen), (7, menu.infoScreen) })
        {
            menu.ButtonEvent(open);
            Assert.True(panel.activeSelf && panel.GetComponent<Animator>().GetBool("Open"));
            menu.ButtonEvent(open + 1);
            Assert.False(panel.GetComponent<Animator>().GetBool("Open"));
            // Closing clears the Open flag at once but hides the panel only between 0.18 and 0.22
            // seconds later.
            Engine.RunFor(0.18f);
            Assert.True(panel.activeSelf);
            Engine.RunFor(0.04f);
            Assert.False(panel.activeSelf);
        }

        // Buttons 1 and 9 open nothing and do not quit; 4 requests the quit.
        menu.ButtonEvent(1);
        menu.ButtonEvent(9);
        Assert.False(Application.quitRequested || new[] { menu.settingScreen, menu.modeScreen, menu.infoScreen }.Any(p => p.activeSelf));
        menu.ButtonEvent(4);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void LoadSceneFadesOutThenChangesTheScene()
    {
        Cursor.visible = false;
        QualitySettings.vSyncCount = 0;
        var fade = new GameObject("Fade");
        var anim = fade.AddComponent<Animator>();
        var sceneM = new GameObject("Scene Manager").AddComponent<SceneM>();
        sceneM.fade = fade;
        Scene loaded = default;
        SceneManager.sceneLoaded += (scene, mode) => loaded = scene;
        Engine.Frame();
        Assert.True(Cursor.visible);
        Assert.Equal(1, QualitySettings.vSyncCount);

        sceneM.LoadScene("Level 1");
        Assert.Contains("out", anim.triggers);
        // The switch lands between 0.48 and 0.52 seconds after the fade trigger.
        Engine.RunFor(0.48f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Engine.RunFor(0.04f);
        Assert.Equal(("Level 1", 1), (loaded.name, loaded.buildIndex));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.DoesNotContain("out", anim.triggers);
        // Destroyed Unity objects convert to false, so this shows the load destroyed both.
        Assert.False(fade || sceneM);

        // Outside the menu and the editor the cursor is left as it is.
        Cursor.visible = false;
        new GameObject("Scene Manager").AddComponent<SceneM>().fade = new GameObject("Fade");
        Engine.Frame();
        Assert.False(Cursor.visible);
    }
}
