// Stand-in for the Unity engine (UnityEngine), written for this project: animation, audio, lights, renderers, materials and GUI, kept as plain data (nothing is drawn or heard).
using System.Collections.Generic;

namespace UnityEngine
{
    // There is no animation controller: parameters are only stored, and the state changes only through Play.
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>(); // triggers too
        Dictionary<string, float> floats = new Dictionary<string, float>();
        string state = "Idle";

        public void SetTrigger(string name) => bools[name] = true;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo(state);
        public bool IsInTransition(int layer) => false;

        // FNV-1a over the characters: stable across runs, unlike string.GetHashCode.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => name == state || name == "Base Layer." + state;
        public int nameHash => Animator.StringToHash("Base Layer." + state);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public List<AudioClip> oneShots = new List<AudioClip>(); // the one-shots played, oldest first
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float emissionRate = 10f;
        public void Play() { }
    }

    public enum LightType { Directional, Point }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float intensity = 1f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;

        // Like Unity, each renderer gets its own material on first read. Instantiate shares the holder (a plain class) with
        // the copy, whose renderer then sees another owner and makes its own copy of the material on first read.
        sealed class Held { public Material mat; public Renderer owner; }
        Held held;
        public Material material
        {
            get
            {
                if (held == null || !ReferenceEquals(held.owner, this))
                {
                    Material m = held?.mat;
                    held = new Held { owner = this, mat = m == null ? new Material(Shader.Find("Diffuse"))
                        : new Material(m.shader) { color = m.color, mainTexture = m.mainTexture, mainTextureScale = m.mainTextureScale } };
                }
                return held.mat;
            }
            set { held = new Held { owner = this, mat = value }; }
        }

        // A unit cube placed and scaled by the transform.
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer { }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = new Color(1f, 1f, 1f);
        public Texture mainTexture;
        public Vector2 mainTextureScale = new Vector2(1f, 1f);

        public Material(Shader shader) { this.shader = shader; }

        // The shader source is not compiled; its quoted name, if any, names the shader.
        public Material(string shaderText) : this(Shader.Find(ShaderName(shaderText))) { }

        static string ShaderName(string text)
        {
            int a = text.IndexOf('"'), b = a < 0 ? -1 : text.IndexOf('"', a + 1);
            return b > a ? text.Substring(a + 1, b - a - 1) : text;
        }

        public bool SetPass(int pass) => true;
    }

    public class Texture : Object { }

    // Nothing is drawn, so the pixels are not kept.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public enum HideFlags { None = 0, HideAndDontSave = 13 }

    public enum TextAnchor { UpperLeft, UpperCenter, MiddleCenter }

    public class GUIStyle
    {
        public TextAnchor alignment;
    }

    public class GUISkin
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
        public GUIStyle GetStyle(string name) => styles.TryGetValue(name, out GUIStyle s) ? s : (styles[name] = new GUIStyle());
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static Color color = new Color(1f, 1f, 1f);
        public static int depth;
        public static void DrawTexture(Rect position, Texture image) { }
        public static void Label(Rect position, string text, GUIStyle style) { }

        // True when the left mouse button went down inside the rect this frame (GUI y runs down from the top).
        public static bool Button(Rect position, Texture image) =>
            Input.GetMouseButtonDown(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
    }

    public class Font : Object { }

    public enum FontStyle { Normal, Bold }

    public class GUIText : Behaviour
    {
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public string text;
        public TextAnchor anchor;
    }

    // There is no renderer: GL calls draw nothing.
    public static class GL
    {
        public const int LINES = 1;
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
    }
}
