/*
 * Shows a popup with a title, a body and up to two buttons on the object tagged SystemCanvas.
 * Awake stores the box and button prefabs in GlobalObjects, and the constructor reads them from
 * there, so a MessageBox component must have woken before a box is built.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MessageBox : MonoBehaviour
{
    [SerializeField] GameObject msgBoxPrefab;
    [SerializeField] Button buttonPrefab;

    private void Awake()
    {
        GlobalObjects.msgBoxPrefab = msgBoxPrefab;
        GlobalObjects.msgButtonPrefab = buttonPrefab;
    }

    /// <summary>
    /// Creates a message box canvas
    /// </summary>
    /// <param name="title">The message box title text</param>
    /// <param name="description">The message box body text</param>
    /// <param name="buttons">A list of button text</param>
    /// <param name="buttonActions">A list of actions per button. May be null</param>

    public MessageBox(string title, string description, string[] buttons, UnityAction[] buttonActions = null, bool autoDestroy = true)
    {
        // More than two buttons logs an error and returns before anything is created.
        if(buttons.Length > 2)
        {
            Debug.LogError("Invalid argument. Max button count is 2");
            return;
        }
        msgBoxPrefab = GlobalObjects.msgBoxPrefab;
        buttonPrefab = GlobalObjects.msgButtonPrefab;
        GameObject msgBox = Instantiate(msgBoxPrefab);

        msgBox.transform.SetParent(GameObject.FindWithTag("SystemCanvas").transform);
        msgBox.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

        msgBox.transform.GetChild(0).GetComponent<TMP_Text>().text = title;
        msgBox.transform.GetChild(1).GetComponent<TMP_Text>().text = description;

        for(int i = 0; i < buttons.Length; i++)
        {
            Button button = Instantiate(buttonPrefab);
            button.transform.SetParent(msgBox.transform);
            
            // Two buttons sit at x -80 and x 80 and a single one at x 0, all at y -45.
            if(i == 0 && buttons.Length > 1)
            {
                button.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80, -45);
            }
            else if(buttons.Length > 1)
            {
                button.GetComponent<RectTransform>().anchoredPosition = new Vector2(80, -45);
            }
            else
            {
                button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -45);
            }
            button.GetComponentInChildren<TMP_Text>().text = buttons[i];

            // When buttonActions is given, it needs an entry for every button; a null entry leaves
            // that button with only the close action.
            if(buttonActions != null)
            {
                if(buttonActions[i] != null)
                    button.onClick.AddListener(buttonActions[i]);
            }

            // The close listener is added after any custom action, so the action runs before the
            // box is destroyed.
            UnityAction<GameObject> destroyAction = Destroy;
            button.onClick.AddListener(() => destroyAction(msgBox));
        }
    }
}
