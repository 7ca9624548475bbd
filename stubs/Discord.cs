// Stand-in for the Discord game SDK and the Discord client behind it. It keeps the activity it is
// given, reports it through the log hook at Debug level, and answers every call with Result.Ok
// when RunCallbacks delivers the pending callbacks and log messages.
using System;
using System.Collections.Generic;

namespace Discord
{
    public enum CreateFlags { Default = 0, NoRequireDiscord = 1 }
    public enum Result { Ok = 0 }
    public enum LogLevel { Error = 1, Warn, Info, Debug }

    public struct ActivityTimestamps { public long Start; }

    public struct ActivityAssets { public string LargeImage, LargeText, SmallImage, SmallText; }

    public struct Activity
    {
        public string State, Details;
        public ActivityTimestamps Timestamps;
        public ActivityAssets Assets;
    }

    public class ActivityManager
    {
        public delegate void UpdateActivityHandler(Result result);
        internal Discord discord;
        public Activity activity { get; private set; }

        public void UpdateActivity(Activity activity, UpdateActivityHandler callback)
        {
            this.activity = activity;
            discord.pending.Add(() => discord.log?.Invoke(LogLevel.Debug, "Activity: " + activity.Details + " / " + activity.State));
            discord.pending.Add(() => callback(Result.Ok));
        }
    }

    public class Discord : IDisposable
    {
        public delegate void SetLogHookHandler(LogLevel level, string message);
        internal readonly List<Action> pending = new List<Action>();
        internal SetLogHookHandler log;
        readonly ActivityManager activities;

        public Discord(long clientId, ulong flags) { activities = new ActivityManager { discord = this }; }

        public void SetLogHook(LogLevel minLevel, SetLogHookHandler hook) => log = hook;
        public ActivityManager GetActivityManager() => activities;

        public void RunCallbacks()
        {
            var due = pending.ToArray();
            pending.Clear();
            foreach (var call in due) call();
        }

        public void Dispose() => pending.Clear();
    }
}
