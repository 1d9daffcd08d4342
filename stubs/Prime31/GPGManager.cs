// Stand-in for the Play Games plug-in (Prime31): its event manager. The events are plain static
// delegates, which the PlayGameServices stand-in raises; it has no failures to raise.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class GPGManager
    {
        public static Action<string> authenticationSucceededEvent;
        public static Action<string> authenticationFailedEvent;
        public static Action<List<GPGScore>> loadScoresSucceededEvent;
        public static Action<string, string> loadScoresFailedEvent;
        public static Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
        public static Action<string, string> submitScoreFailedEvent;
        public static Action licenseCheckFailedEvent;
        public static Action<string, bool> unlockAchievementSucceededEvent;
        public static Action<string, string> unlockAchievementFailedEvent;
        public static Action<string, bool> incrementAchievementSucceededEvent;
        public static Action<string, string> incrementAchievementFailedEvent;
    }
}
