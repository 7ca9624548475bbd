/*
 * Fetches Data.json from the static base address on Start and keeps the parsed OnlineData;
 * LevelDownloader builds its level addresses from the same url field. Downloads are forwarded to
 * the assigned LevelDownloader.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;

public class LevelList : MonoBehaviour
{
    public static string url = "https://levels.example/ChromaCore-Data/main/";
    [SerializeField] LevelDownloader downloader;
    private OnlineData onlineData;

    private void Start()
    {
        StartCoroutine(GetRequest(url + "Data.json"));
    }

    private void Update()
    {
        // Keypad 7 fetches the first listed level, but only after a successful request has set
        // onlineData.
        if (Input.GetKeyDown(KeyCode.Keypad7) && onlineData != null)
        {
            DownloadLevel(onlineData.Levels[0].LevelName);
        }
    }

    IEnumerator GetRequest(string uri)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
        {
            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();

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
                    // A body that is not valid JSON makes Json.NET throw, which ends this
                    // coroutine with onlineData left unset.
                    onlineData = JsonDeserializer.DeserializeOnlineData(webRequest.downloadHandler.text);
                    Debug.Log("Received data");
                    break;
            }
        }
    }

    public void DownloadLevel(string levelName)
    {
        downloader.DownloadLevel(levelName);
    }
}
