// Stand-in for the game engine's modules and packages: UnityEngine.UI, .Events, .EventSystems,
// .Rendering, .SceneManagement, .Networking and TMPro. UI components hold what they are given;
// scene loads destroy the old scene's objects; web requests fetch for real (http:// through the
// network, file:// from disk).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        protected override void Copied() => onClick = new ButtonClickedEvent();
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour { }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text;
        public Color color = Color.white;
    }

    public class TMP_InputField : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static string[] scenesInBuild = new string[0];
        static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>Destroys the active scene's objects, but those kept by DontDestroyOnLoad, and makes the named scene active.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var go in GameObject.world.Where(g => g.inScene && !g.transform.parent && !g.kept).ToArray()) go.DestroyNow();
            active = new Scene { name = sceneName, buildIndex = Array.IndexOf(scenesInBuild, sceneName) };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset(string[] scenes)
        {
            scenesInBuild = scenes;
            active = default;
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false });
        public string url;
        public Result result;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        /// <summary>Fetches at once; the operation is done when it returns.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) downloadHandler.data = File.ReadAllBytes(uri.LocalPath);
                else
                {
                    using var response = http.GetAsync(uri).GetAwaiter().GetResult();
                    downloadHandler.data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        result = Result.ProtocolError;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        return new UnityWebRequestAsyncOperation();
                    }
                }
                result = Result.Success;
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is UriFormatException)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose() { }
    }

    public class DownloadHandler
    {
        public byte[] data;
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>A texture of the PNG's width and height, read from its header.</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var d = www.downloadHandler.data;
            int BigEndian(int at) => d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3];
            return new Texture2D(BigEndian(16), BigEndian(20));
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerTexture() };
    }
}
