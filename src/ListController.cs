/*
 * Rebuilds the level list UI: it clears the content panel, then adds one item per name, with that
 * name as its label and a LevelButton id equal to the name's index.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class ListController : MonoBehaviour
{
    public GameObject ContentPanel;
    public GameObject ListItemPrefab;

    public LevelDataStorer dataStorer;


    public void LoadItems(string[] names)
    {
        for(int i = 0; i < ContentPanel.transform.childCount; i++)
        {
            Destroy(ContentPanel.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < names.Length; i++)
        {
            var item = Instantiate(ListItemPrefab);
            item.transform.GetChild(0).GetComponent<TMP_Text>().text = names[i];
            item.transform.SetParent(ContentPanel.transform);
            // SetParent keeps world scale by default, so the local scale is reset to 1 after
            // parenting under the panel.
            item.transform.localScale = new Vector3(1, 1, 1);

            item.GetComponent<LevelButton>().id = i;
        }
    }
}
