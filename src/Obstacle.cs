/*
 * Ends an editor playtest when the Player touches this object in the Online Levels scene, and
 * otherwise restarts the level through the Game Manager object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ChromaCore.Game;

public class Obstacle : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.CompareTag("Player"))
        {
            if(SceneManager.GetActiveScene().name == "Online Levels"){
                EditorTester.EndPlaytest();
            } else {
                GameObject.Find("Game Manager").GetComponent<LevelManager>().RestartLevel();
            }
        }
    }
}
