/*
 * A list entry that tells the LevelDataStorer on the "Save" object which file index to select.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    public int id;

    public void SelectLvl()
    {
        GameObject.Find("Save").GetComponent<LevelDataStorer>().SelectLevel(id);
    }
}
