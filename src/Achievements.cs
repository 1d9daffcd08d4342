using System.Collections.Generic;

namespace Dismount
{
    public static class Achievements
    {
        // The game's achievement ids and their Play Games ids (placeholders); an empty id is an
        // achievement that is not on Play Games.
        public static Dictionary<string, string> achievementsGPGS = new Dictionary<string, string>
        {
            { "first-jump", "gpgs-first-jump" },
            { "flips", "gpgs-flips" },
            { "broken-bones", "gpgs-broken-bones" },
            { "secret", "" },
        };
    }
}
