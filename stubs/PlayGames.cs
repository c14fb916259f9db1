// Stands in for Google Play Games: signs in a local player, keeps the unlocked achievements and the
// best score per leaderboard while the program runs, and prints them where the overlay would show.
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;
        bool signedIn;
        readonly SortedSet<string> achievements = new SortedSet<string>();
        readonly SortedDictionary<string, long> scores = new SortedDictionary<string, long>();

        public static PlayGamesPlatform Instance { get { return instance; } }

        public static void Activate()
        {
            if (instance == null) instance = new PlayGamesPlatform();
        }

        /// <summary>
        /// Sign-in always succeeds in this stub and the callback runs at once, while the real
        /// Google Play Games sign-in can fail or answer later.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            callback(signedIn);
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (signedIn && progress >= 100.0) achievements.Add(achievementId);
            callback(signedIn);
        }

        public void ReportScore(long score, string leaderboardId, Action<bool> callback)
        {
            if (signedIn && (!scores.TryGetValue(leaderboardId, out long best) || score > best)) scores[leaderboardId] = score;
            callback(signedIn);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("Achievements unlocked: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements)));
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Console.WriteLine("Leaderboard " + leaderboardId + ": " + (scores.TryGetValue(leaderboardId, out long best) ? "best " + best : "no score yet"));
        }
    }
}
