/*
 * Data-only component holding a block's name and three boolean flags; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using ChromaCore.Settings;

public class Block : MonoBehaviour
{
    public string blockName;
    public bool resisable;
    public bool limit;
    public bool isActivator;
}
