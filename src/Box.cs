/*
 * Plays impact sound 5 when something hits this body with an upward relative speed of at least 4.
 */
using UnityEngine;
using ChromaCore.Player;

public class Box : MonoBehaviour
{
    private Sounds sounds;

    private void Awake(){
        sounds = GlobalObjects.soundSystem;
    }

    private void OnCollisionEnter2D(Collision2D collision){
        if(collision.relativeVelocity.y >= 4){
            sounds.PlaySound(5);
        }
    }
}
