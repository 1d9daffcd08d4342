// Stand-in for the alert plug-in (Prime31): its Android event manager. No native alert is shown
// here (GPGS shows its dialog through the game's UIManager), so these are never raised.
using System;

namespace Prime31
{
    public static class EtceteraAndroidManager
    {
        public static Action<string> alertButtonClickedEvent;
        public static Action alertCancelledEvent;
    }
}
