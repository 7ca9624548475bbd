/*
 * Data-only component giving a door the id that buttons match against.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    public int id;
}
