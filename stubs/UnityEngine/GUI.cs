// Stand-in for the engine (UnityEngine): its immediate-mode GUI. No screen is drawn: each label
// and button is printed as OnGUI draws it. A button returns true once, on the OnGUI pass after
// the host named it in `click`.
namespace UnityEngine
{
    public static class GUILayout
    {
        // Not the engine's: the button the host clicks next, as a person would.
        public static string click;

        public static void Label(string text)
        {
            System.Console.WriteLine("| " + text.Replace("\n", "\n| "));
        }

        public static bool Button(string text)
        {
            System.Console.WriteLine("| [" + text + "]");
            if (text != click)
            {
                return false;
            }
            click = null;
            return true;
        }
    }
}
