/*
 * Moves this object up by speed units per second while enabled; with stopAt set, it disables
 * itself after passing stopHeight.
 */
using UnityEngine;

public class RisingLava : MonoBehaviour
{
    public float speed;
    public bool isEnabled;
    public bool stopAt;
    public float stopHeight;

    private void Update()
    {
        if(isEnabled)
        {
            if(stopAt && transform.position.y > stopHeight)
                isEnabled = false;

            transform.Translate(0, speed * Time.deltaTime, 0);
        }
    }
}
