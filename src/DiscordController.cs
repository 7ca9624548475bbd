/*
 * Keeps one persistent Discord rich presence connection and shows the activity template whose
 * array index equals the loaded scene's build index. Start binds the connection only when fewer
 * than two tagged controllers exist and a Discord process is running, then subscribes to
 * sceneLoaded. Update pumps SDK callbacks and quitting disposes the SDK. SetStatus is static and
 * reaches the live connection through a tag lookup, so callers need no reference to a controller
 * once one is set up.
 */
using System;
using System.IO;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.SceneManagement;
using ChromaCore.Settings;

public class DiscordController : MonoBehaviour
{
    public Discord.Discord discord;
    public bool logToFile = false;
    public DiscordActivityTemplate[] activities;

    void Start()
    {
        // Counts this and any surviving tagged controller; with two or more found, this copy skips
        // all setup and its discord field stays null.
        GameObject[] discordControllers = GameObject.FindGameObjectsWithTag("DiscordController");

        if (discordControllers.Length < 2)
        {
            DontDestroyOnLoad(this.gameObject);

            // The log file is created only when file logging is on and the file is absent;
            // DiscordLogErrors appends to it afterwards.
            if (!File.Exists(Application.persistentDataPath + "/Discord.log") && logToFile)
            {
                File.Create(Application.persistentDataPath + "/Discord.log").Dispose();
            }

            if (DiscordRunning())
            {
                discord = new Discord.Discord(000000000000000000L, (ulong)Discord.CreateFlags.NoRequireDiscord);
                discord?.SetLogHook(Discord.LogLevel.Debug, DiscordLogErrors);

                // The first activity comes from activities[0], so the array needs at least one
                // entry.
                var activity = new Discord.Activity()
                {
                    State = activities[0].state,
                    Details = activities[0].details,
                    Timestamps = { Start = DateTimeOffset.Now.ToUnixTimeMilliseconds() },
                    Assets =
                        {
                            LargeImage = "icon",
                            LargeText = "Playing ChromaCore",
                            SmallImage = activities[0].smallImage,
                            SmallText = activities[0].smallText
                        }
                };

                SetStatus(activity);

                // From here on, each scene load refreshes the activity through OnSceneChange.
                SceneManager.sceneLoaded += OnSceneChange;
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
    }

    public void OnSceneChange(Scene scene, LoadSceneMode mode)
    {
        int sceneIndex = scene.buildIndex;

        // A scene whose build index has no template, e.g. index 5 with four templates, keeps the
        // previous activity and logs an error.
        if (sceneIndex < activities.Length)
        {
            // The start timestamp is taken anew, so the elapsed time shown restarts on each scene
            // load.
            var activity = new Discord.Activity()
            {
                State = activities[sceneIndex].state,
                Details = activities[sceneIndex].details,
                Timestamps = { Start = DateTimeOffset.Now.ToUnixTimeMilliseconds() },
                Assets =
                    {
                        LargeImage = "icon",
                        LargeText = "Playing ChromaCore",
                        SmallImage = activities[sceneIndex].smallImage,
                        SmallText = activities[sceneIndex].smallText
                    }
            };

            SetStatus(activity);
        }
        else
        {
            Debug.LogError("Scene index is greater than the lenght of activities!");
        }
    }

    public static void SetStatus(Discord.Activity activity)
    {
        // Proceeds only when a tagged controller exists and its Discord connection was created.
        if (GameObject.FindGameObjectWithTag("DiscordController") && GameObject.FindGameObjectWithTag("DiscordController").GetComponent<DiscordController>().discord != null)
        {
            var discord = GameObject.FindGameObjectWithTag("DiscordController").GetComponent<DiscordController>().discord;
            var activityManager = discord?.GetActivityManager();
            activityManager.UpdateActivity(activity, (res) =>
            {
                if (SettingLoader.debugMode)
                {
                    if (res == Discord.Result.Ok) Debug.Log("Discord status set successfully!");
                    else Debug.LogError("Error trying to set discord status!");
                }
            });
        }
    }

    public void DiscordLogErrors(Discord.LogLevel level, string message)
    {
        if (logToFile)
        {
            File.AppendAllText(Application.persistentDataPath + "/Discord.log", string.Format("Discord:{0} - {1}", level, message) + "\n");
            Debug.Log(string.Format("Discord:{0} - {1}", level, message) + ". (logged to file)");
        }
        else
        {
            Debug.Log(string.Format("Discord:{0} - {1}", level, message));
        }
    }

    void Update()
    {
        // RunCallbacks must run regularly for queued SDK results, such as the UpdateActivity
        // callback, to be delivered.
        discord?.RunCallbacks();
    }

    private void OnApplicationQuit()
    {
        discord?.Dispose();
    }

    bool DiscordRunning()
    {
        //Returns true if there is a Discord Processs Running
        return Process.GetProcessesByName("Discord").Length > 0;
    }
}
