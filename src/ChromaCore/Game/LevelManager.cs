using UnityEngine;
using UnityEngine.SceneManagement;

namespace ChromaCore.Game
{
    public class LevelManager : MonoBehaviour
    {
        public void RestartLevel()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
