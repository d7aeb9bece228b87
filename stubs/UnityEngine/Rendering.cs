// Stand-in for the engine's rendering side: renderers, materials, meshes, cameras and textures
// hold their state and draw nothing. A camera does the projection maths; rendering fills its
// target texture with its background colour, since nothing else is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        internal readonly Dictionary<int, object> properties = new Dictionary<int, object>();

        public Color color { get => properties.TryGetValue(Shader.PropertyToID("_Color"), out var c) ? (Color)c : Color.white; set => SetColor("_Color", value); }
        public Texture mainTexture { get; set; }
        public void SetColor(int nameID, Color value) => properties[nameID] = value;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetInt(string name, int value) => properties[Shader.PropertyToID(name)] = value;
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        Material[] instances;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set { shared = new[] { value }; instances = null; } }
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = (Material[])value.Clone(); instances = null; } }

        /// <summary>The renderer's own copies of its materials, made on first use.</summary>
        public Material[] materials
        {
            get
            {
                if (instances == null)
                {
                    if (shared.Length == 0) shared = new[] { new Material { name = "Default-Material" } };
                    instances = Array.ConvertAll(shared, m => m == null ? null : Instantiate(m));
                }
                return (Material[])instances.Clone();
            }
            set { instances = (Material[])value.Clone(); shared = instances; }
        }

        public Material material { get => materials[0]; set => materials = new[] { value }; }

        /// <summary>World-space bounds of a unit cube under the renderer's transform.</summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale * 0.5f;
                var r = transform.rotation;
                Vector3 ax = r * new Vector3(s.x, 0, 0), ay = r * new Vector3(0, s.y, 0), az = r * new Vector3(0, 0, s.z);
                var extents = new Vector3(
                    Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                    Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                    Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(transform.position, extents * 2);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[0];
        public void SetPositions(Vector3[] positions) => this.positions = (Vector3[])positions.Clone();
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; internal set; } = new Bounds(Vector3.zero, Vector3.one);
    }

    public class Mesh : Object
    {
        internal List<Vector3> vertices = new List<Vector3>();
        internal List<int> triangles = new List<int>();
        public Mesh() { }
        public void SetVertices(List<Vector3> inVertices) => vertices = new List<Vector3>(inVertices);
        public void SetTriangles(List<int> triangles, int submesh) => this.triangles = new List<int>(triangles);
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public enum TransparencySortMode { Default, Perspective, Orthographic }

    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }
        public TransparencySortMode transparencySortMode { get; set; }
        public float aspect { get; set; } = 16f / 9f;
        public float depth { get; set; }
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public int targetDisplay { get; set; }

        /// <summary>Screen size in pixels that screen-space points refer to.</summary>
        internal const int pixelWidth = 1920, pixelHeight = 1080;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>Clears the target texture to the background colour; no objects are drawn.</summary>
        public void Render()
        {
            if (targetTexture != null) Array.Fill(targetTexture.pixels, (Color32)backgroundColor);
        }

        float HalfHeight => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight * p.z;
            return new Vector3(0.5f + 0.5f * p.x / (h * aspect), 0.5f + 0.5f * p.y / h, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight * position.z;
            var p = new Vector3((position.x - 0.5f) * 2 * h * aspect, (position.y - 0.5f) * 2 * h, position.z);
            return transform.position + transform.rotation * p;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var onNear = ViewportToWorldPoint(new Vector3(pos.x / pixelWidth, pos.y / pixelHeight, 1));
            return new Ray(transform.position, onNear - transform.position);
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        internal readonly Color32[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public int antiAliasing { get; set; } = 1;
        public static RenderTexture active { get; set; }
    }

    public class MovieTexture : Texture
    {
        public AudioClip audioClip { get; } = new AudioClip();
        public bool loop { get; set; }
        public float duration => audioClip.length;
        public void Play() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class GL
    {
        public static bool wireframe { get; set; }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class ScreenCapture
    {
        /// <summary>Nothing is rendered, so there is no screenshot to write.</summary>
        public static void CaptureScreenshot(string filename) { }
    }
}
