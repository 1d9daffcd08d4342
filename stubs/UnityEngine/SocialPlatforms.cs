// Stand-in for the engine (UnityEngine.SocialPlatforms): GPGS.cs imports the namespace and uses
// nothing of it, so one small type of it is enough to make the import compile.
namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope
    {
        Today,
        Week,
        AllTime
    }
}
