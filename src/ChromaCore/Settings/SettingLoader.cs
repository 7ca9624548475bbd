/*
 * Loads the stored settings from PlayerPrefs into static fields on Awake and pushes them to the
 * engine and to other components' static flags. LoadSettings reads all prefs first, then applies
 * everything. UpdateSetting applies one setting by index and reads the matching static field, so
 * the caller must change that field first. Values are stored as ints and turned into bools through
 * SettingManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using ChromaCore.Player;

namespace ChromaCore.Settings
{
    public class SettingLoader : MonoBehaviour
    {
        public static bool postProcessing;
        public static bool vsync;
        public static bool windowedMode;
        public static bool rgbPlayer;
        public static bool debugMode;
        public static bool particles;
        public static bool hideCursor;
        public static float sfxVolume;
        [SerializeField] Volume postProcessingVolume;

        private void Awake()
        {
            LoadSettings();
        }
        public void UpdateSetting(int index)
        {
            // Index map: 0 post-processing, 1 vsync, 2 windowed, 3 debug, 4 RGB player, 5
            // particles, 7 test sound. Any other index, including 6, does nothing.
            switch (index)
            {
                case 0:
                    postProcessingVolume.enabled = postProcessing;
                    break;
                case 1:
                    QualitySettings.vSyncCount = SettingManager.ConvertToInt(vsync);
                    break;
                case 2:
                    // Leaving fullscreen only clears the flag, while entering it also sets the
                    // current display resolution. A flag that matches the present mode changes
                    // nothing.
                    if (windowedMode && Screen.fullScreen)
                        Screen.fullScreen = false;
                    else if (!windowedMode && !Screen.fullScreen)
                        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
                    break;
                case 3:
                    Debugger.Menu.enable = debugMode;
                    break;
                case 4:
                    CharCustom.rgb = rgbPlayer;
                    break;
                case 5:
                    Player.Manager.enableParticles = particles;
                    break;
                case 7:
                    // The test sound plays only in the scene with build index 0.
                    if(SceneManager.GetActiveScene().buildIndex == 0)
                    {
                        SettingManager.TestSFX(sfxVolume);
                    }
                    break;
            }
        }

        private void UpdateSettings()
        {
            postProcessingVolume.enabled = postProcessing;
            QualitySettings.vSyncCount = SettingManager.ConvertToInt(vsync);
            // Here fullscreen is entered by setting the flag alone, without the SetResolution call
            // used in UpdateSetting.
            if (windowedMode && Screen.fullScreen)
                Screen.fullScreen = false;
            else if (!windowedMode && !Screen.fullScreen)
                Screen.fullScreen = true;
            CharCustom.rgb = rgbPlayer;
            Debugger.Menu.enable = debugMode;
            Player.Manager.enableParticles = particles;
        }

        public void LoadSettings()
        {
            LoadPrefs();
            UpdateSettings();
        }

        private void LoadPrefs()
        {
            // Defaults when a key is missing: post-processing, vsync, particles and hidden cursor
            // are on; windowed, RGB player and debug are off; sfxVolume is 1.
            postProcessing = SettingManager.ConvertToBool(PlayerPrefs.GetInt("postProcessing", 1));
            vsync = SettingManager.ConvertToBool(PlayerPrefs.GetInt("vsync", 1));
            windowedMode = SettingManager.ConvertToBool(PlayerPrefs.GetInt("windowed", 0));
            rgbPlayer = SettingManager.ConvertToBool(PlayerPrefs.GetInt("rgbPlayer", 0));
            particles = SettingManager.ConvertToBool(PlayerPrefs.GetInt("particles", 1));
            debugMode = SettingManager.ConvertToBool(PlayerPrefs.GetInt("debugMode", 0));
            hideCursor = SettingManager.ConvertToBool(PlayerPrefs.GetInt("hideCursor", 1));
            sfxVolume = PlayerPrefs.GetFloat("sfxVolume", 1);
        }
    }
}
