/*
 * Holds the game's sound effects, registers itself as GlobalObjects.soundSystem on Awake, and
 * plays a clip by array index at the current SettingLoader.sfxVolume.
 */
using UnityEngine;

namespace ChromaCore.Player
{
    public class Sounds : MonoBehaviour
    {
        public AudioSource[] sounds;
        private void Awake()
        {
            GlobalObjects.soundSystem = this;
            for (int i = 0; i < sounds.Length; i++)
            {
                sounds[i].volume = Settings.SettingLoader.sfxVolume;
            }
        }
        public void PlaySound(int id)
        {
            // Volume is reread on each play, so a changed sfxVolume applies without reloading.
            sounds[id].volume = Settings.SettingLoader.sfxVolume;
            sounds[id].Play();
        }
    }
}
