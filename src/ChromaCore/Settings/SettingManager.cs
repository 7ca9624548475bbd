using UnityEngine;

namespace ChromaCore.Settings
{
    public static class SettingManager
    {
        public static int ConvertToInt(bool value)
        {
            return value ? 1 : 0;
        }

        public static bool ConvertToBool(int value)
        {
            return value == 1;
        }

        public static void TestSFX(float volume)
        {
            AudioSource sound = GlobalObjects.soundSystem.sounds[0];
            sound.volume = volume;
            sound.Play();
        }
    }
}
