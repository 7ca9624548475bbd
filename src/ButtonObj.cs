/*
 * A pressure button that each frame finds the Door-tagged object whose Door id matches its own id,
 * then hides that door while pressed and shows it again when released. Collisions drive the open
 * flag: entering plays sound 4 and sets it, staying keeps it set, and leaving clears it. The
 * Animator's "pressed" bool follows the same flag.
 */
using UnityEngine;

public class ButtonObj : MonoBehaviour
{
    public bool open = false;
    public int id;
    public GameObject door;
    // Update is called once per frame
    void Update()
    {
        // While no door is bound, every frame scans all Door-tagged objects; if none matches, door
        // stays null and the scan repeats next frame.
        if(door == null)
        {
            var lookForDoors = GameObject.FindGameObjectsWithTag("Door");
            for(int i = 0; i < lookForDoors.Length; i++)
            {
                if(lookForDoors[i].GetComponent<Door>().id == id)
                {
                    door = lookForDoors[i];
                    break;
                }
                else if(i == lookForDoors.Length-1 && lookForDoors[i].GetComponent<Door>().id != id)
                {
                    door = null;
                }
            }
        } else if(door.GetComponent<Door>().id != id)
        {
            // Rebinds when the bound door's id no longer equals this button's id, for example
            // after either id is changed at runtime.
            var lookForDoors = GameObject.FindGameObjectsWithTag("Door");
            for(int i = 0; i < lookForDoors.Length; i++)
            {
                if(lookForDoors[i].GetComponent<Door>().id == id)
                {
                    door = lookForDoors[i];
                    Debug.Log("Door found!");
                    break;
                }
                else if(i == lookForDoors.Length-1 && lookForDoors[i].GetComponent<Door>().id != id)
                {
                    door = null;
                }
            }
        }else
        {
            if(open == true)
            {
                gameObject.GetComponent<Animator>().SetBool("pressed", true);
                door.SetActive(false);
            }else
            {
                door.SetActive(true);
                gameObject.GetComponent<Animator>().SetBool("pressed", false);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        GlobalObjects.soundSystem.PlaySound(4);
        open = true;
    }

    void OnCollisionExit2D(Collision2D other)
    {
        open = false;
    }

    void OnCollisionStay2D(Collision2D other)
    {
        open = true;
    }
}
