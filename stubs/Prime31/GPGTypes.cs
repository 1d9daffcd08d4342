// Stand-in for the Play Games plug-in (Prime31): its data types, a leaderboard score, the
// signed-in player, an achievement's progress and a leaderboard's time span.
namespace Prime31
{
    public class GPGScore
    {
        public string leaderboardId;
        public string playerId;
        public string displayName;
        public long rank;
        public long value;
    }

    public class GPGPlayerInfo
    {
        public string playerId;
    }

    public class GPGAchievementMetadata
    {
        public string achievementId;
        public int completedSteps;
    }

    public enum GPGLeaderboardTimeScope
    {
        Today,
        Week,
        AllTime
    }
}
