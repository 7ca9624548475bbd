using UnityEngine;

namespace ChromaCore.Menus
{
    public class Pause : MonoBehaviour
    {
        private bool isPaused;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                isPaused = !isPaused;
        }

        public bool paused()
        {
            return isPaused;
        }
    }
}
