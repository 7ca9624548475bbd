/*
 * Uploads the current level to LootLocker and fills the online level list. Uploading is a callback
 * chain: create an asset candidate named levelName, attach its PNG thumbnail, attach its .level
 * file, then update the candidate, with the wait, success or error panel shown depending on where
 * the chain stops. UpdateLevelList replaces any existing list page with one new page of up to ten
 * entries, each given its name, thumbnail and level file URL. Awake registers this instance in
 * GlobalObjects so other code can reach it.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LootLocker;
using LootLocker.Requests;
using TMPro;
using UnityEngine.Networking;

public class OnlineLevelManager : MonoBehaviour
{
    public string levelName;
    [SerializeField] private GameObject levelUploadUI;
    [SerializeField] private GameObject waitUI;
    [SerializeField] private GameObject successUI;
    [SerializeField] private GameObject errorUI;
    public GameObject mainUI;
    [SerializeField] private GameObject pagePrefab;
    [SerializeField] private Transform ListObj;

    void Awake()
    {
        GlobalObjects.onlineLevelManager = this;
    }

    public void CreateLevelAsset()
    {
        // levelName must be set before this call; it names the candidate and both uploaded files.
        LootLockerSDKManager.CreatingAnAssetCandidate(levelName, (response) =>
        {
            if (response.success)
            {
                UploadLevelData(response.asset_candidate_id);
            }
            else
            {
                Debug.LogError("Error asset candidate");
                ShowErrorMessage();
            }
        });
    }

    public void UploadLevelData(int levelID)
    {
        // Swaps the upload form for the wait panel until a later callback shows success or error.
        levelUploadUI.SetActive(false);
        waitUI.SetActive(true);

        // Both files are read from the persistent Levels folder, the thumbnail from its Thumbnails
        // subfolder, each named after levelName.
        var screenshotPath = Application.persistentDataPath + "/Levels/Thumbnails/" + levelName + ".png";
        var screenshotFilePurpose = LootLockerEnums.FilePurpose.primary_thumbnail;
        // Each step starts only inside the previous step's success callback, so a failure at any
        // step skips the rest and shows the error panel.
        LootLockerSDKManager.AddingFilesToAssetCandidates(levelID, screenshotPath, levelName + ".png", screenshotFilePurpose, (screenshotResponse) =>
        {
            if (screenshotResponse.success)
            {
                var levelFilePath = Application.persistentDataPath + "/Levels/" + levelName + ".level";
                var levelFilePurpose = LootLockerEnums.FilePurpose.file;
                LootLockerSDKManager.AddingFilesToAssetCandidates(levelID, levelFilePath, levelName + ".level", levelFilePurpose, (levelResponse) =>
                {
                    if (levelResponse.success)
                    {
                        LootLockerSDKManager.UpdatingAnAssetCandidate(levelID, true, (updatedResponse) =>
                        {
                            if (updatedResponse.success)
                            {
                                Debug.Log("Uploaded asset candidate");

                                string levelPath = Application.persistentDataPath + "/Levels/" + levelName + ".level";
                                FileInfo levelFile = new FileInfo(levelPath);
                                waitUI.SetActive(false);
                                successUI.SetActive(true);
                                TMP_Text successText = successUI.transform.GetChild(0).GetComponent<TMP_Text>();
                                // Size is shown in whole kilobytes by integer division, e.g. a
                                // 3000 byte file shows as 2KB.
                                successText.text = "Successfully uploaded '" + levelName + "'\nLevel size: " + (levelFile.Length / 1024) + "KB.\nLevel ID: " + levelID;
                            }
                            else
                            {
                                Debug.LogError("Error uploading asset candidate");
                                ShowErrorMessage();
                            }
                        });
                    }
                    else
                    {
                        Debug.LogError("Error uploading asset candidate");
                        ShowErrorMessage();
                    }
                });
            }
            else
            {
                Debug.LogError("Error uploading asset candidate");
                ShowErrorMessage();
            }
        });
    }

    public void OpenUploadLevelUI()
    {
        levelUploadUI.SetActive(true);
        mainUI.SetActive(true);
    }

    void ShowErrorMessage()
    {
        levelUploadUI.SetActive(false);
        waitUI.SetActive(false);
        errorUI.SetActive(true);
        // The panel's first child must carry a TMP_Text; the success panel relies on the same
        // layout.
        TMP_Text errorText = errorUI.transform.GetChild(0).GetComponent<TMP_Text>();
        errorText.text = "An error occurred while trying to upload '" + levelName + "'.";
    }

    public void UpdateLevelList()
    {
        // Removes pages from earlier calls so repeated refreshes do not stack pages under the
        // list.
        GameObject[] samePages = GameObject.FindGameObjectsWithTag("ListPages");
        for (int i = 0; i < samePages.Length; i++)
        {
            Destroy(samePages[i]);
        }
        // Requests at most ten assets, matching the per-page limit enforced in the loop below.
        LootLockerSDKManager.GetAssetListWithCount(10, (response) =>
        {
            if (!response.success)
            {
                Debug.LogError("Error trying to load asset list");
                return;
            }

            GameObject page = Instantiate(pagePrefab);
            page.transform.SetParent(ListObj);
            page.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            page.transform.localScale = Vector3.one;
            for (int i = 0; i < response.assets.Length; i++)
            {
                if(i == 10){
                    // Max entry count for a page
                    break;
                }

                // Entries are prefab children filled by index, so the page prefab needs at least
                // as many children as assets shown; unfilled children keep their prefab state.
                GameObject entry = page.transform.GetChild(i).gameObject;
                entry.SetActive(true);
                LevelEntryData entryData = entry.GetComponent<LevelEntryData>();
                entryData.levelName = response.assets[i].name;
                // files[0] is loaded as the thumbnail and files[1] kept as the level download, so
                // each asset needs at least two files in that order.
                LootLockerFile[] levelFiles = response.assets[i].files;
                StartCoroutine(LoadLevelIcon(levelFiles[0].url.ToString(), entryData.levelIcon));
                entryData.fileURL = levelFiles[1].url.ToString();
                entryData.UpdateItem();
            }
        }, null, true);
    }

    IEnumerator LoadLevelIcon(string imageURL, Image levelImage)
    {
        using UnityWebRequest www = UnityWebRequestTexture.GetTexture(imageURL);
        yield return www.SendWebRequest();
        if(www.result != UnityWebRequest.Result.Success) {
            Debug.LogError(imageURL + ": Error: " + www.error);
            yield break;
        }
        Texture2D loadedImage = DownloadHandlerTexture.GetContent(www);
        // A pivot of Vector2.zero places the sprite's origin at its bottom-left corner.
        levelImage.sprite = Sprite.Create(loadedImage, new Rect(0, 0, loadedImage.width, loadedImage.height), Vector2.zero);
    }
}
