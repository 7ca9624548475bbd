/*
 * Loads scenes behind a fade: LoadScene fires the fade Animator's out trigger, waits 0.5 seconds,
 * then loads the named scene. Start shows the cursor in menu scenes and syncs rendering to each
 * display refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneM : MonoBehaviour
{
    public GameObject fade;

    private void Start()
    {
        Scene current = SceneManager.GetActiveScene();
        if(current.name == "Menu" || current.name == "Online Levels")
        {
            Cursor.visible = true;
        }

        QualitySettings.vSyncCount = 1;
    }

    public void LoadScene(string sceneName)
    {
        StartCoroutine(Load(sceneName));
    }

    IEnumerator Load(string sName){
        Animator anim = fade.GetComponent<Animator>();
        anim.SetTrigger("out");
        yield return new WaitForSeconds(0.5f);
        anim.ResetTrigger("out");
        SceneManager.LoadScene(sName);
    }
}
