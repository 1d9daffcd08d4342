namespace Dismount
{
    public static class Leaderboards
    {
        // A leaderboard row as the UI shows it.
        public class LeaderboardEntry
        {
            public string name;
            public int rank;
            public int score;
        }
    }
}
