// Stand-in for the Google Play Games plugin: no sign-in service here. The local user signs in when
// asked, achievements reported while signed in are recorded and logged, and the achievements screen
// lists them.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class User : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                // Always succeeds at once with no sign-in screen, where the real plugin can show
                // one and report failure.
                authenticated = true;
                Debug.Log("Play Games: signed in");
                callback(true);
            }
        }

        static PlayGamesPlatform instance;
        readonly User user = new User();
        readonly List<string> achievements = new List<string>();

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
        public ILocalUser localUser { get { return user; } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        internal static void Reset()
        {
            instance = null;
            Social.Active = null;
        }

        public void SignOut()
        {
            user.authenticated = false;
            Debug.Log("Play Games: signed out");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // The progress value is ignored and any report while signed in is recorded, where the
            // real plugin uses progress to reveal or unlock.
            if (user.authenticated && !achievements.Contains(achievementID))
            {
                achievements.Add(achievementID);
                Debug.Log("Play Games: achievement unlocked " + achievementID);
            }
            callback?.Invoke(user.authenticated);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Play Games: achievements [" + string.Join(", ", achievements) + "]");
        }
    }
}
