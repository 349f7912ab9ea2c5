// Stand-in for Unity's Gizmos and immediate-mode GUI (nothing is drawn; labels and buttons are recorded, a button answers a press of the host), and the UnityEngine.Serialization and .SocialPlatforms names src imports.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GUI
    {
        // What the last OnGUI pass drew, by the object whose script drew it, and the button text a press waits for.
        internal static readonly System.Collections.Generic.List<(GameObject owner, string text, bool button)> drawn = new System.Collections.Generic.List<(GameObject, string, bool)>();
        internal static GameObject owner;
        internal static string press;

        public static void Label(Rect position, string text) { drawn.Add((owner, text, false)); }
        public static bool Button(Rect position, string text)
        {
            drawn.Add((owner, text, true));
            if (press == null || !text.StartsWith(press)) return false;
            press = null;
            return true;
        }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
        public static void EndScrollView(bool handleScrollWheel) { }
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : System.Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { }
}
