// Stand-in for the Unity engine (not the engine): sound, animation, rendering and UI components
// that keep their state and time, and draw or sound nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays for its clip's length, or until Stop when it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, spatialBlend;
        public bool loop;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        public bool isPlaying => playing && clip != null && (loop || Time.time - startedAt < clip.length);
        /// <summary>
        /// Seconds since Play, growing past the clip's length and on after Stop, unlike Unity,
        /// where time is the position within the clip.
        /// </summary>
        public float time => Time.time - startedAt;

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
        }

        public void Stop() => playing = false;
    }

    /// <summary>A clip plays for one second.</summary>
    public class Animation : Behaviour
    {
        [NonSerialized] float playedAt = float.NegativeInfinity;

        public bool isPlaying => Time.time - playedAt < 1;

        /// <summary>
        /// The name is ignored and true is returned, unlike Unity, which returns false when there
        /// is no clip of that name.
        /// </summary>
        public bool Play(string animation)
        {
            playedAt = Time.time;
            return true;
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    public struct AnimatorTransitionInfo
    {
        internal string userName;
        public bool IsUserName(string name) => userName == name;
    }

    /// <summary>A state's time counts in seconds; after one second it leaves by the transition "end_" + state.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] string state = "";
        [NonSerialized] float playedAt;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void Play(string stateName)
        {
            state = stateName;
            playedAt = Time.time;
        }

        /// <summary>
        /// Here normalizedTime is seconds since Play and layerIndex is ignored, unlike Unity, where
        /// 1 means one full length of the state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = Time.time - playedAt };

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) =>
            new AnimatorTransitionInfo { userName = state != "" && Time.time - playedAt >= 1 ? "end_" + state : "" };

        /// <summary>
        /// Only stored, whereas in Unity parameters drive transitions and blend trees.
        /// </summary>
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public int width, height;
    }

    public class Texture2D : Texture
    {
        internal byte[] data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            floats = new Dictionary<string, float>(source.floats);
        }

        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Font : Object
    {
        public Material material;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        // Normals only serve the drawing, which the stand-in does not do.
        public void RecalculateNormals() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Vector2[] vertices { get; private set; }
        public Vector2[] uv { get; private set; }
        public ushort[] triangles { get; private set; }

        /// <summary>A quad of four vertices and two triangles, in units of pixelsPerUnit around the pivot (0 to 1 of rect).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            float w = rect.width / pixelsPerUnit, h = rect.height / pixelsPerUnit, px = pivot.x * w, py = pivot.y * h;
            float u0 = rect.x / texture.width, v0 = rect.y / texture.height;
            float u1 = (rect.x + rect.width) / texture.width, v1 = (rect.y + rect.height) / texture.height;
            return new Sprite
            {
                texture = texture,
                vertices = new[] { new Vector2(-px, h - py), new Vector2(w - px, h - py), new Vector2(-px, -py), new Vector2(w - px, -py) },
                uv = new[] { new Vector2(u0, v1), new Vector2(u1, v1), new Vector2(u0, v0), new Vector2(u1, v0) },
                triangles = new ushort[] { 0, 1, 2, 2, 1, 3 }
            };
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] Material own;

        /// <summary>The renderer's own copy of sharedMaterial, made on first use.</summary>
        public Material material
        {
            get
            {
                if (own == null || own != sharedMaterial) own = sharedMaterial = sharedMaterial ? new Material(sharedMaterial) : new Material();
                return own;
            }
            set => own = sharedMaterial = value;
        }

        /// <summary>The world box of a unit cube under the transform.</summary>
        public Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.position, Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3(i % 2 - 0.5f, i / 2 % 2 - 0.5f, i / 4 - 0.5f)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class ReflectionProbe : Behaviour
    {
        public Rendering.ReflectionProbeRefreshMode refreshMode;
        [NonSerialized] int renders;

        /// <summary>Returns the render's id.</summary>
        public int RenderProbe() => ++renders;
    }

    public class Camera : Behaviour
    {

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>The ray from the camera through a point of the screen, in pixels; the view is 60 degrees high.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            // The view is fixed at 60 degrees on a 1920 by 1080 screen, where Unity uses the
            // camera's fieldOfView and the real screen.
            float tan = (float)Math.Tan(30 * Mathf.Deg2Rad);
            float x = (position.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height;
            float y = (position.y / Screen.height * 2 - 1) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    /// <summary>Reads a file:// address at once, so a yielded WWW is done.</summary>
    public class WWW
    {
        public byte[] bytes { get; }

        public WWW(string url)
        {
            // Only a local file is read, and a missing one leaves bytes null without an error,
            // unlike Unity, which also downloads web addresses and reports failures.
            string path = new Uri(url).LocalPath;
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
        }

        /// <summary>Gives the texture the image's bytes, and a PNG's size.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (bytes == null) return;
            texture.data = bytes;
            // No pixels are decoded; other formats keep the texture's earlier size, where Unity
            // decodes JPG too.
            if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                texture.width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
                texture.height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ReflectionProbeRefreshMode { OnAwake, EveryFrame, ViaScripting }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }
}
