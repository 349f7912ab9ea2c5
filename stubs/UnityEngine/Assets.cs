// PLACEHOLDER (to be replaced): asset types.
namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { public Texture2D(int width, int height) { } }
    public class Sprite : Object { public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); } }
    public class AudioClip : Object { public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name }; } }
    public sealed class Font : Object { public Font(string name) { this.name = name; } }
    public class Mesh : Object { }
    public class MeshFilter : Component { }
    public class Renderer : Component { }
    public class MeshRenderer : Renderer { }
}
