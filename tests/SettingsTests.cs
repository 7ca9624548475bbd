/*
 * Checks how SettingLoader applies saved and changed settings. The first test stores prefs and
 * builds the loader, then after one frame reads the results from engine state and static fields.
 * The second calls UpdateSetting with the index of one setting at a time.
 */
using ChromaCore.Settings;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Xunit;

public class SettingsTests : EngineTest
{
    public SettingsTests() : base("Level 1") { }

    static SettingLoader Loader(Volume volume)
    {
        var settings = new GameObject("Settings");
        // The object stays inactive while the volume is assigned, so the loader's startup code can
        // use it.
        settings.SetActive(false);
        var loader = settings.AddComponent<SettingLoader>();
        loader.Set("postProcessingVolume", volume);
        settings.SetActive(true);
        return loader;
    }

    [Fact]
    public void SavedSettingsAreReadAndAppliedOnAwake()
    {
        foreach (var key in new[] { "postProcessing", "vsync", "particles", "hideCursor" }) PlayerPrefs.SetInt(key, 0);
        foreach (var key in new[] { "windowed", "rgbPlayer", "debugMode" }) PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.SetFloat("sfxVolume", 0.25f);
        Screen.fullScreen = true;
        QualitySettings.vSyncCount = 1;
        var debugPanel = new GameObject("Debug Panel");
        debugPanel.SetActive(false);
        new GameObject("Debug Menu").AddComponent<ChromaCore.Debugger.Menu>().panel = debugPanel;
        var volume = new GameObject("Volume").AddComponent<Volume>();

        Loader(volume);
        Engine.Frame();

        Assert.False(volume.enabled);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.False(Screen.fullScreen);
        Assert.True(debugPanel.activeSelf);
        Assert.True(CharCustom.rgb);
        Assert.False(ChromaCore.Player.Manager.enableParticles);
        Assert.False(SettingLoader.hideCursor);
        Assert.Equal(0.25f, SettingLoader.sfxVolume);
    }

    [Fact]
    public void UpdateSettingAppliesTheOneChangedValue()
    {
        var loader = Loader(new GameObject("Volume").AddComponent<Volume>());
        var sounds = SoundSystem();
        var jump = sounds.sounds[0];

        SettingLoader.windowedMode = true;
        // Index 2 copies windowedMode into the screen, so windowed means not full screen.
        loader.UpdateSetting(2);
        Assert.False(Screen.fullScreen);
        SettingLoader.windowedMode = false;
        loader.UpdateSetting(2);
        Assert.True(Screen.fullScreen);

        SettingLoader.sfxVolume = 0.5f;
        // In Level 1 this plays nothing; after the Menu scene loads, the same call plays the jump
        // sound at the new volume of 0.5.
        loader.UpdateSetting(7);
        Assert.False(jump.isPlaying);
        // Both objects must survive the scene load for the second call to work.
        Object.DontDestroyOnLoad(loader);
        Object.DontDestroyOnLoad(sounds);
        SceneManager.LoadScene("Menu");
        loader.UpdateSetting(7);
        Assert.True(jump.isPlaying);
        Assert.Equal(0.5f, jump.volume);
    }
}
