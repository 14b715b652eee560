// Stand-in for the Google Play Games plug-in, a sign-in service: not the plug-in's code, and no
// server is reached. Once activated, signing in through Social.localUser succeeds as this machine's
// user; before that, Social has no platform and signing in fails.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        internal readonly bool savedGamesEnabled;
        private PlayGamesClientConfiguration(bool savedGames) { savedGamesEnabled = savedGames; }

        public class Builder
        {
            private bool _savedGames;
            public Builder EnableSavedGames() { _savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(_savedGames); }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private static PlayGamesPlatform _instance;
        private bool _signedIn;

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get { return _instance ?? (_instance = new PlayGamesPlatform()); } }
        internal PlayGamesClientConfiguration Configuration { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance.Configuration = configuration; }

        /// <summary>Makes this the platform that Social signs in through.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return _signedIn; } }
        public string userName { get { return _signedIn ? Environment.UserName : ""; } }

        public void Authenticate(Action<bool, string> callback)
        {
            _signedIn = Social.Active == this;
            if (DebugLogEnabled) Debug.Log("PlayGames: sign-in " + (_signedIn ? "succeeded" : "failed: not activated"));
            callback?.Invoke(_signedIn, _signedIn ? "" : "Play Games is not activated");
        }

        public void SignOut() { _signedIn = false; }
    }
}
