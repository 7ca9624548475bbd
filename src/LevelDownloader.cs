/*
 * Downloads one level file by name from the LevelList base address and writes it into the
 * DownloadedLevels folder under persistentDataPath, which Awake creates if missing. Failures are
 * logged with the last path segment of the request address.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using Newtonsoft.Json;

public class LevelDownloader : MonoBehaviour
{
    private string downloadPath;

    private void Awake() 
    {
        downloadPath = Application.persistentDataPath + "/DownloadedLevels/";
        if(!Directory.Exists(Application.persistentDataPath + "/DownloadedLevels"))
            Directory.CreateDirectory(Application.persistentDataPath + "/DownloadedLevels");
    }

    public void DownloadLevel(string levelName)
    {
        StartCoroutine(GetRequest(levelName));
    }

    IEnumerator GetRequest(string levelName)
    {
        string uri = LevelList.url + levelName + ".level";
        using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
        {
            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();

            // For an address ending in /Levels/Foo.level, the logged segment is Foo.level.
            string[] pages = uri.Split('/');
            int page = pages.Length - 1;

            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(pages[page] + ": Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(pages[page] + ": HTTP Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.Success:
                    string filePath = downloadPath + levelName + ".level";
                    // The name is joined straight into the file path, so the write is skipped
                    // unless LevelEntryData.IsInsideFolder returns true for the download folder
                    // and that path.
                    if(!LevelEntryData.IsInsideFolder(downloadPath, filePath)) {
                        Debug.LogError("Invalid level name: " + levelName);
                        break;
                    }
                    Debug.Log("Downloaded level");
                    // An existing file of the same name is overwritten.
                    File.WriteAllBytes(filePath, webRequest.downloadHandler.data);
                    break;
            }
        }
    }
}
