// Stand-in for Unity's Social API with the Game Center / Google Play Games back end: a local player
// signs in at once; leaderboards keep the best score per board and user in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool, string> callback);
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public string id { get; private set; }
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool, string> callback)
            {
                // Succeeds at once with an id built from the OS user name and contacts no service,
                // unlike the real Social API, which signs in through the platform.
                id = "local_" + Environment.UserName;
                authenticated = true;
                callback?.Invoke(true, string.Empty);
            }
        }

        private class Score : IScore
        {
            public string userID { get; set; }
            public long value { get; set; }
        }

        private static readonly LocalUser mLocalUser = new LocalUser();
        private static readonly Dictionary<string, Dictionary<string, long>> mBoards = new Dictionary<string, Dictionary<string, long>>();

        public static ILocalUser localUser
        {
            get { return mLocalUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!mLocalUser.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            Dictionary<string, long> scores;
            if (!mBoards.TryGetValue(board, out scores))
            {
                scores = new Dictionary<string, long>();
                mBoards.Add(board, scores);
            }
            long best;
            if (!scores.TryGetValue(mLocalUser.id, out best) || score > best)
                scores[mLocalUser.id] = score;
            callback?.Invoke(true);
        }

        public static void LoadScores(string board, Action<IScore[]> callback)
        {
            Dictionary<string, long> scores;
            IScore[] result = mBoards.TryGetValue(board, out scores)
                ? scores.OrderByDescending(s => s.Value).Select(s => (IScore)new Score { userID = s.Key, value = s.Value }).ToArray()
                : new IScore[0];
            callback?.Invoke(result);
        }

        /// <summary>
        /// Prints the boards to standard output instead of opening the platform's leaderboard
        /// screen.
        /// </summary>
        public static void ShowLeaderboardUI()
        {
            if (mBoards.Count == 0)
                Console.WriteLine("leaderboard: empty");
            foreach (KeyValuePair<string, Dictionary<string, long>> board in mBoards)
            {
                foreach (KeyValuePair<string, long> entry in board.Value.OrderByDescending(s => s.Value))
                    Console.WriteLine("leaderboard " + board.Key + ": " + entry.Key + " " + entry.Value);
            }
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("achievements: none");
        }
    }
}
