/*
 * Cycles a TMP text colour through red, green and blue, one step per frame on a 0 to 255 scale
 * that LateUpdate divides down to 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextRGB : MonoBehaviour
{
    public Color color;

    void Start()
    {
        color.r = 255;
        color.a = 255;
    }

    void Update()
    {
        // From (255, 0, 0), red falls and green rises by one per frame, so green peaks after 255
        // frames; the other two stages follow the same pattern.
        if (color.r > 0 && color.b == 0)
        {
            color.r--;
            color.g++;
        }
        if (color.g > 0 && color.r == 0)
        {
            color.g--;
            color.b++;
        }
        if (color.b > 0 && color.g == 0)
        {
            color.b--;
            color.r++;
        }
    }

    private void LateUpdate()
    {
        GetComponent<TMPro.TMP_Text>().color = color / 255;
    }
}
