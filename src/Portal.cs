/*
 * Teleports any colliding object to the linked portal's position plus that portal's offset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Portal : MonoBehaviour
{
    public GameObject other;
    public Vector2 offset;
    public bool canTeleport = true;

    void OnCollisionEnter2D(Collision2D other)
    {
        if(canTeleport)
            StartCoroutine(Teleport(other));
    }

    IEnumerator Teleport(Collision2D collision){
        collision.gameObject.transform.position = new Vector2(other.transform.position.x + other.GetComponent<Portal>().offset.x , other.transform.position.y + other.GetComponent<Portal>().offset.y);
        // Blocks the destination portal for 0.1 seconds so the arriving object does not trigger an
        // immediate teleport back.
        other.GetComponent<Portal>().canTeleport = false;
        yield return new WaitForSeconds(0.1f);
        other.GetComponent<Portal>().canTeleport = true;
    }
}
