// Stand-in for the Google Play Games plugin: activation only records itself; sign-in and leaderboards are in Social.
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }

        public static bool Activated { get; private set; }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration config)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            Activated = true;
            Debug.Log("PlayGamesPlatform activated");
            return new PlayGamesPlatform();
        }
    }
}
