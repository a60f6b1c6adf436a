// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms) as the
// Google Play Games sign-in would answer it: signing in succeeds only when the example program
// was given a player name (Host.PlayerName), one frame later; achievements and the achievement
// panel are recorded for a signed-in player and refused without one.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        Texture2D image { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName => authenticated ? Host.PlayerName : "";
            public Texture2D image => authenticated ? new Texture2D(1, 1) { name = Host.PlayerName + " picture" } : null;

            public void Authenticate(Action<bool> callback) => Host.Later(() =>
            {
                authenticated = !string.IsNullOrEmpty(Host.PlayerName);
                Host.Log(authenticated ? "signed in as " + Host.PlayerName : "sign-in refused");
                callback?.Invoke(authenticated);
            });
        }

        static LocalUser user = new LocalUser();
        public static ILocalUser localUser => user;

        internal static void SignOut()
        {
            user.authenticated = false;
            Host.Log("signed out");
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Host.Log(user.authenticated ? $"achievement {achievementID} {progress:0}%" : $"achievement {achievementID} not posted: nobody signed in");
            callback?.Invoke(user.authenticated);
        }

        public static void ShowAchievementsUI() => Host.Log(user.authenticated ? "achievement panel shown" : "no achievement panel: nobody signed in");

        internal static void Reset() => user = new LocalUser();
    }
}
