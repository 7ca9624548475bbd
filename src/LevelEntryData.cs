/*
 * Backs one row of the online level list: it shows a level name and downloads that level's file
 * from fileURL. Playing saves the file to the temporary cache, while downloading saves it under
 * the persistent Levels folder and then shows a completion message box. Both paths run the same
 * coroutine and differ only by its tmp flag.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;

public class LevelEntryData : MonoBehaviour
{
    public string levelName;
    public TMP_Text nameText;
    public Image levelIcon;
    public string fileURL;

    public void LoadLevel()
    {
        // Only starts the download, so this log line prints before the file is saved.
        StartCoroutine(DownloadLevel(fileURL, true));
        Debug.Log("Play level now");
    }

    public void UpdateItem()
    {
        nameText.text = levelName;
    }

    public void DownloadLevel()
    {
        StartCoroutine(DownloadLevel(fileURL, false));
    }

    IEnumerator DownloadLevel(string fileURL, bool tmp = true)
    {
        using UnityWebRequest www = UnityWebRequest.Get(fileURL);
        yield return www.SendWebRequest();
        if(www.result != UnityWebRequest.Result.Success) {
            Debug.LogError(levelName + ": Error: " + www.error);
            yield break;
        }

        string folder;
        if(tmp) {
            folder = Application.temporaryCachePath;
        }else{
            folder = Application.persistentDataPath + "/Levels";
        }
        // levelName comes from the downloaded list, so the resolved path is checked to stay inside
        // the target folder; a name such as "../x" is rejected and nothing is written.
        string filePath = folder + "/" + levelName + ".level";
        if(!IsInsideFolder(folder, filePath)) {
            Debug.LogError("Invalid level name: " + levelName);
            yield break;
        }
        File.WriteAllBytes(filePath, www.downloadHandler.data);
        
        yield return new WaitForEndOfFrame();

        if(!tmp) {
            var msgTitle = "Level Download";
            var msgDesc = "Level Download Complete!";
            string[] msgBtns = new string[]{"OK"};
            MessageBox msg = new MessageBox(msgTitle, msgDesc, msgBtns, null, true);
        }
    }

    public static bool IsInsideFolder(string folder, string path)
    {
        // The separator appended to the folder stops a sibling folder sharing its prefix, such as
        // Levels2, from passing the check.
        string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.Ordinal);
    }
}
