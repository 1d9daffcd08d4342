// Stand-in for the Play Games plug-in (Prime31): the service's calls. Sign-in, scores and
// achievements are kept in memory for the run; the service's own screens print what they show.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class PlayGameServices
    {
        // Not the plug-in's: the player the next sign-in signs in, and the failure it gets instead
        // (null: none), set by the example or a test.
        public static string localPlayer = "player";
        public static string failureMessage;

        private static string signedIn;
        // Each player's best score (higher is better) on each board, and achievement steps.
        private static readonly Dictionary<(string board, string player), long> scores = new Dictionary<(string board, string player), long>();
        private static readonly Dictionary<(string player, string id), int> steps = new Dictionary<(string player, string id), int>();
        private static readonly HashSet<(string player, string id)> unlocked = new HashSet<(string player, string id)>();

        public static bool isSignedIn()
        {
            return signedIn != null;
        }

        // The failure, where one was set, is used up by this sign-in.
        public static void authenticate()
        {
            string failure = failureMessage;
            failureMessage = null;
            if (failure != null)
            {
                GPGManager.authenticationFailedEvent?.Invoke(failure);
                return;
            }
            signedIn = localPlayer;
            GPGManager.authenticationSucceededEvent?.Invoke(signedIn);
        }

        public static void signOut()
        {
            signedIn = null;
        }

        public static GPGPlayerInfo getLocalPlayerInfo()
        {
            return signedIn != null ? new GPGPlayerInfo { playerId = signedIn } : null;
        }

        public static void submitScore(string leaderboardId, long score, string tag)
        {
            long best;
            if (!scores.TryGetValue((leaderboardId, signedIn), out best) || score > best)
            {
                scores[(leaderboardId, signedIn)] = best = score;
            }
            GPGManager.submitScoreSucceededEvent?.Invoke(leaderboardId, new Dictionary<string, object> { { "best", best } });
        }

        // No friends or time spans here: every player's best on the board counts.
        public static void loadScoresForLeaderboard(string id, GPGLeaderboardTimeScope scope, bool friendsOnly, bool centerOnPlayer)
        {
            GPGManager.loadScoresSucceededEvent?.Invoke(Ranked(id));
        }

        public static void unlockAchievement(string id, bool showsCompletionNotification)
        {
            steps.TryAdd((signedIn, id), 0);
            unlocked.Add((signedIn, id));
            if (showsCompletionNotification)
            {
                Console.WriteLine("Play Games: achievement unlocked: " + id);
            }
            GPGManager.unlockAchievementSucceededEvent?.Invoke(id, true);
        }

        public static void incrementAchievement(string id, int numSteps)
        {
            steps[(signedIn, id)] = steps.GetValueOrDefault((signedIn, id)) + numSteps;
            GPGManager.incrementAchievementSucceededEvent?.Invoke(id, true);
        }

        // The signed-in player's achievements, those unlocked or stepped.
        public static List<GPGAchievementMetadata> getAllAchievementMetadata()
        {
            List<GPGAchievementMetadata> all = new List<GPGAchievementMetadata>();
            foreach (KeyValuePair<(string player, string id), int> a in steps)
            {
                if (a.Key.player == signedIn)
                {
                    all.Add(new GPGAchievementMetadata { achievementId = a.Key.id, completedSteps = a.Value });
                }
            }
            return all;
        }

        public static void showAchievements()
        {
            Console.WriteLine("Play Games achievements:");
            foreach (GPGAchievementMetadata a in getAllAchievementMetadata())
            {
                Console.WriteLine("  " + a.achievementId + (unlocked.Contains((signedIn, a.achievementId)) ? " unlocked, " : " ") + a.completedSteps + " steps");
            }
        }

        public static void showLeaderboard(string id)
        {
            Console.WriteLine("Play Games leaderboard " + id + ":");
            foreach (GPGScore s in Ranked(id))
            {
                Console.WriteLine("  " + s.rank + ". " + s.displayName + " " + s.value);
            }
        }

        // The board's scores, best first, ranked from 1. A player's id is their display name here.
        private static List<GPGScore> Ranked(string id)
        {
            List<GPGScore> ranked = new List<GPGScore>();
            foreach (KeyValuePair<(string board, string player), long> s in scores)
            {
                if (s.Key.board == id)
                {
                    ranked.Add(new GPGScore { leaderboardId = id, playerId = s.Key.player, displayName = s.Key.player, value = s.Value });
                }
            }
            ranked.Sort((a, b) => b.value.CompareTo(a.value));
            for (int i = 0; i < ranked.Count; i++)
            {
                ranked[i].rank = i + 1;
            }
            return ranked;
        }
    }
}
