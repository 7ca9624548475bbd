/*
 * Cycles this object's sprite tint through every hue while the static rgb flag, which
 * SettingLoader sets, is on, and holds it white when the flag is off.
 */
using ChromaCore.Settings;
using UnityEngine;
using UnityEngine.UI;

public class CharCustom : MonoBehaviour
{
    private Color rgbColor;
    private float hue;
    public static bool rgb;
    void Start()
    {
    }

    void Update()
    {
        if (rgb)
        {
            GetComponent<SpriteRenderer>().color = rgbColor;
            rgbColor = Color.HSVToRGB(hue, 1f, 1f);
            if (hue < 1f)
            {
                // Adding deltaTime/8 each frame makes one full trip of hue from 0 to 1 take about
                // 8 seconds.
                hue += Time.deltaTime / 8f;
            }
            else
            {
                hue = 0f;
            }
        }
        else
        {

            GetComponent<SpriteRenderer>().color = Color.white;
        }
    }
}
