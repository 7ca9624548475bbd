/*
 * Routes menu button ids to coroutines that open or close three panels, or quit. Opening activates
 * a panel and sets its Animator's Open bool to true; closing sets Open to false, waits 0.2 seconds
 * for the closing animation, then deactivates the panel. Ids outside 2 to 8 do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public GameObject settingScreen;
    public GameObject infoScreen;
    public GameObject modeScreen;
    public SceneM sManager;

    public void ButtonEvent(int eventId)
    {
        switch (eventId)
        {
            case 2: //Settings Screen
                StartCoroutine(SwitchSettings());
                break;
            case 3: //Settings default
                StartCoroutine(SwitchSettings(false));
                break;
            case 4: //Quit game
                Application.Quit();
                break;
            case 5: //Mode Screen
                StartCoroutine(SwitchModeSelect());
                break;
            case 6: //Mode Screen default
                StartCoroutine(SwitchModeSelect(false));
                break;
            case 7: //Info Panel
                StartCoroutine(SwitchInfo());
                break;
            case 8: //Info Default
                StartCoroutine(SwitchInfo(false));
                break;
        }
    }

    IEnumerator SwitchInfo(bool enable = true)
    {
        if(enable)
        {
            // The panel is activated first because an Animator on an inactive object does not
            // update and could not play the opening transition.
            infoScreen.SetActive(true);
            Animator anim = infoScreen.GetComponent<Animator>();
            anim.SetBool("Open", true);
        }
        else
        {
            Animator anim = infoScreen.GetComponent<Animator>();
            anim.SetBool("Open", false);
            // Deactivating waits until after this delay so the closing animation can play before
            // the panel disappears.
            yield return new WaitForSeconds(0.2f);
            infoScreen.SetActive(false);
        }
        yield return null;
    }

    /// <summary>
    /// Same open and close pattern as SwitchInfo, applied to the settings panel.
    /// </summary>
    IEnumerator SwitchSettings(bool enable = true)
    {
        if(enable){
            settingScreen.SetActive(true);
            Animator anim = settingScreen.GetComponent<Animator>();
            anim.SetBool("Open", true);
        }
        else
        {
            Animator anim = settingScreen.GetComponent<Animator>();
            anim.SetBool("Open", false);
            yield return new WaitForSeconds(0.2f);
            settingScreen.SetActive(false);
        }
        yield return null;
    }

    /// <summary>
    /// Same open and close pattern as SwitchInfo, applied to the mode selection panel.
    /// </summary>
    IEnumerator SwitchModeSelect(bool enable = true)
    {
        if(enable){
            modeScreen.SetActive(true);
            Animator anim = modeScreen.GetComponent<Animator>();
            anim.SetBool("Open", true);
        }
        else
        {
            Animator anim = modeScreen.GetComponent<Animator>();
            anim.SetBool("Open", false);
            yield return new WaitForSeconds(0.2f);
            modeScreen.SetActive(false);
        }
        yield return null;
    }
}
