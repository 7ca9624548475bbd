/*
 * Exercises level sharing against small HTTP servers started inside each test. Serve answers
 * requests from a dictionary that the test can change while the server runs. FreePort supplies
 * ports either for a server or for a URL where nothing listens. The helper builders create
 * inactive objects, assign private references and only then activate them, so component startup
 * sees a complete setup. The tests cover the shared list fetch and download, the message box
 * layout and lifetime, and the upload, browse, load and download flow, with its failures read from
 * the captured error log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : EngineTest
{
    static int FreePort()
    {
        // Port 0 lets the OS pick an unused port; the probe is stopped at once so the caller can
        // bind the same number.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Serves the given files on 127.0.0.1 and answers 404 for anything else.</summary>
    static HttpListener Serve(Dictionary<string, string> files, out string url)
    {
        url = $"http://127.0.0.1:{FreePort()}/";
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        // The loop serves one request at a time in the background until the listener stops, which
        // the tests cause by disposing it.
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                // Only the path is looked up, so a query string is ignored; a miss leaves body
                // null, and the response is an empty 404.
                context.Response.StatusCode = files.TryGetValue(context.Request.Url.AbsolutePath, out var body) ? 200 : 404;
                using (var writer = new StreamWriter(context.Response.OutputStream)) writer.Write(body ?? "");
            }
        });
        return listener;
    }

    static LevelList LevelListObject()
    {
        var obj = new GameObject("Level List");
        // Unity runs Awake when an object becomes active, so keeping it inactive lets the
        // downloader be assigned before the list's startup code runs.
        obj.SetActive(false);
        var list = obj.AddComponent<LevelList>();
        list.Set("downloader", obj.AddComponent<LevelDownloader>());
        obj.SetActive(true);
        return list;
    }

    [Fact]
    public void SharedLevelListIsFetchedAndItsFirstLevelDownloaded()
    {
        var files = new Dictionary<string, string> { ["/Data.json"] = "{\"Levels\":[{\"LevelName\":\"Castle\",\"Creator\":\"Ann\"}]}", ["/Castle.level"] = "{\"objects\":null}" };
        using var server = Serve(files, out LevelList.url);
        var list = LevelListObject();
        // Two frames let the list fetch Data.json; Keypad7 then asks for the first listed level,
        // which is saved under DownloadedLevels.
        Engine.Frames(2);
        Input.keysDown.Add(KeyCode.Keypad7);
        Engine.Frames(2);
        Assert.Equal(files["/Castle.level"], File.ReadAllText(Path.Combine(folder, "DownloadedLevels", "Castle.level")));

        UnityEngine.Object.Destroy(list.gameObject);
        // The running server sees this change. The new list names a level with no file on the
        // server, so the download gets a 404 and writes nothing.
        files["/Data.json"] = "{\"Levels\":[{\"LevelName\":\"Gone\"}]}";
        LevelListObject();
        Engine.Frames(2);
        Input.keysDown.Add(KeyCode.Keypad7);
        Engine.Frames(2);
        Assert.Contains("Gone.level: HTTP Error: HTTP/1.1 404", errors.ToString());
        Assert.False(File.Exists(Path.Combine(folder, "DownloadedLevels", "Gone.level")));

        // A fresh free port has no listener, so fetching Data.json fails at the connection and
        // logs a plain Error rather than an HTTP error.
        LevelList.url = $"http://127.0.0.1:{FreePort()}/";
        LevelListObject();
        Engine.Frames(2);
        Assert.Contains("Data.json: Error: ", errors.ToString());
    }

    static GameObject Prefab(string name, params string[] texts)
    {
        var prefab = GameObject.Prefab(name);
        prefab.AddComponent<RectTransform>();
        foreach (var text in texts) EditorScene.Child(prefab, text).AddComponent<TMP_Text>();
        return prefab;
    }

    /// <summary>The system canvas and the message box prefabs, as the scene holds them.</summary>
    static GameObject MessageBoxScene()
    {
        // Message boxes appear as children of this tagged canvas, which is how the tests find and
        // count them.
        var canvas = new GameObject("System Canvas") { tag = "SystemCanvas" };
        var holder = new GameObject("Message Box");
        holder.SetActive(false);
        holder.AddComponent<MessageBox>().Set("msgBoxPrefab", Prefab("Box", "Title", "Description"))
            .Set("buttonPrefab", Prefab("Button", "Text").AddComponent<Button>());
        holder.SetActive(true);
        return canvas;
    }

    [Fact]
    public void MessageBoxShowsTextAndButtonsAndClosesOnClick()
    {
        var canvas = MessageBoxScene();
        bool yes = false;
        new MessageBox("Quit", "Leave the editor?", new[] { "Yes", "No" }, new UnityEngine.Events.UnityAction[] { () => yes = true, null });
        var box = canvas.transform.GetChild(0);
        Assert.Equal(new[] { "Quit", "Leave the editor?" }, new[] { 0, 1 }.Select(i => box.GetChild(i).GetComponent<TMP_Text>().text));
        var buttons = new[] { 2, 3 }.Select(i => box.GetChild(i).GetComponent<Button>()).ToArray();
        Assert.Equal(new[] { "Yes", "No" }, buttons.Select(b => b.GetComponentInChildren<TMP_Text>().text));
        Assert.Equal(new[] { new Vector2(-80, -45), new Vector2(80, -45) }, buttons.Select(b => b.GetComponent<RectTransform>().anchoredPosition));
        buttons[0].onClick.Invoke();
        Engine.Frame();
        Assert.True(yes);
        Assert.Equal(0, canvas.transform.childCount);

        new MessageBox("Saved", "Level saved.", new[] { "OK" });
        Assert.Equal(new Vector2(0, -45), canvas.transform.GetChild(0).GetChild(2).GetComponent<RectTransform>().anchoredPosition);
        // More than two buttons is refused: an error is logged and no box is added, so only the OK
        // box remains.
        new MessageBox("Too many", "", new[] { "A", "B", "C" });
        Assert.Equal(1, canvas.transform.childCount);
        Assert.Contains("Max button count is 2", errors.ToString());
    }

    [Fact]
    public void LevelsAreUploadedBrowsedAndDownloaded()
    {
        var scene = EditorScene.Build();
        var levels = Directory.CreateDirectory(Path.Combine(folder, "Levels", "Thumbnails")).Parent.FullName;
        // The JSON is 40 characters, so with 2100 spaces the level is 2140 characters, which the
        // success text reports as 2KB.
        var level = "{\"objects\":null,\"playerSpawn\":[0.0,0.0]}" + new string(' ', 2100);
        File.WriteAllText(Path.Combine(levels, "Castle.level"), level);
        File.WriteAllText(Path.Combine(levels, "Plain.level"), level);
        var png = new byte[33];
        new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 64, 0, 0, 0, 32 }.CopyTo(png, 0);
        // Only Castle gets a thumbnail. Plain is otherwise identical, and its upload ends on the
        // error panel.
        File.WriteAllBytes(Path.Combine(levels, "Thumbnails", "Castle.png"), png);
        var canvas = MessageBoxScene();

        GameObject Panel(string name)
        {
            var panel = new GameObject(name);
            EditorScene.Child(panel, "Text").AddComponent<TMP_Text>();
            panel.SetActive(false);
            return panel;
        }
        string Text(GameObject panel) => panel.GetComponentInChildren<TMP_Text>().text;
        var (upload, wait, success, error) = (Panel("Upload"), Panel("Wait"), Panel("Success"), Panel("Error"));
        var page = Prefab("Page");
        page.tag = "ListPages";
        // The page prefab holds ten hidden entries, each with a name text and an icon image for
        // the list to fill.
        for (int i = 0; i < 10; i++)
        {
            var entry = EditorScene.Child(page, "Entry");
            var data = entry.AddComponent<LevelEntryData>();
            data.nameText = EditorScene.Child(entry, "Name").AddComponent<TMP_Text>();
            data.levelIcon = EditorScene.Child(entry, "Icon").AddComponent<Image>();
            entry.SetActive(false);
        }
        var online = new GameObject("Online");
        online.SetActive(false);
        var manager = online.AddComponent<OnlineLevelManager>();
        manager.Set("levelUploadUI", upload).Set("waitUI", wait).Set("successUI", success).Set("errorUI", error)
            .Set("pagePrefab", page).Set("ListObj", new GameObject("List").transform);
        manager.mainUI = Panel("Main");
        online.AddComponent<LootLockerManager>();
        online.SetActive(true);
        Engine.Frame();
        Assert.Contains("Login successful", log.ToString());

        void Upload(string name)
        {
            // Selecting the level's list button and asking the storer to upload opens the upload
            // UI over the main UI; CreateLevelAsset then sends the level.
            scene.ListItems().First(item => item.GetComponentInChildren<TMP_Text>().text == name).GetComponent<LevelButton>().SelectLvl();
            scene.storer.UploadLevel();
            Assert.True(upload.activeSelf && manager.mainUI.activeSelf);
            manager.CreateLevelAsset();
        }
        Upload("Castle");
        Assert.True(success.activeSelf && !wait.activeSelf && !upload.activeSelf);
        Assert.Matches(@"^Successfully uploaded 'Castle'\nLevel size: 2KB.\nLevel ID: \d+$", Text(success));
        Upload("Plain");
        Assert.True(error.activeSelf);
        Assert.Equal("An error occurred while trying to upload 'Plain'.", Text(error));

        // Two list updates still leave a single page tagged ListPages, and only the first entry is
        // shown because only Castle uploaded.
        manager.UpdateLevelList();
        Engine.Frame();
        manager.UpdateLevelList();
        Engine.Frame();
        var shown = Assert.Single(GameObject.FindGameObjectsWithTag("ListPages"));
        Assert.False(shown.transform.GetChild(1).gameObject.activeSelf);
        var castle = shown.transform.GetChild(0).GetComponent<LevelEntryData>();
        Assert.Equal("Castle", castle.nameText.text);
        Assert.Equal((64f, 32f), (castle.levelIcon.sprite.rect.width, castle.levelIcon.sprite.rect.height));

        // Loading writes the level to the temporary cache and shows no message box. Downloading
        // writes into Levels and reports completion in the box's Description text.
        castle.LoadLevel();
        Engine.Frame();
        Assert.Equal(level, File.ReadAllText(Path.Combine(Application.temporaryCachePath, "Castle.level")));
        Assert.Equal(0, canvas.transform.childCount);
        File.Delete(Path.Combine(levels, "Castle.level"));
        castle.DownloadLevel();
        Engine.Frame();
        Assert.Equal(level, File.ReadAllText(Path.Combine(levels, "Castle.level")));
        Assert.Equal("Level Download Complete!", canvas.transform.GetChild(0).GetChild(1).GetComponent<TMP_Text>().text);
        // A name with path segments is rejected before anything is written, so no file lands
        // outside the levels folder.
        castle.levelName = "../x";
        castle.DownloadLevel();
        Engine.Frame();
        Assert.False(File.Exists(Path.Combine(folder, "x.level")));
        Assert.Contains("Invalid level name: ../x", errors.ToString());
        // An empty server makes the download fail with a 404, and the file from the earlier
        // download must stay unchanged; two frames let the request finish while the server is
        // still up.
        using (Serve(new Dictionary<string, string>(), out var missing))
        {
            castle.levelName = "Castle";
            castle.fileURL = missing + "Castle.level";
            castle.DownloadLevel();
            Engine.Frames(2);
        }
        Assert.Equal(level, File.ReadAllText(Path.Combine(levels, "Castle.level")));
        Assert.Contains("Castle: Error: HTTP/1.1 404", errors.ToString());
    }
}
