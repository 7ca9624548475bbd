using UnityEngine;

namespace ChromaCore.Debugger
{
    public class Menu : MonoBehaviour
    {
        public static bool enable;
        public GameObject panel;

        void Update()
        {
            panel.SetActive(enable);
        }
    }
}
