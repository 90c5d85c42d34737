// Stand-in for Unity's rendering classes (UnityEngine): they hold their values (colour, text, enabled, shader name);
// nothing is drawn, and art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name yields a shader here, made once and then reused; Unity returns null for a
            // name it has no shader for.
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
        /// <summary>
        /// Every shader reports queue 2000 unless it is set here; in Unity the queue comes from the
        /// shader itself, and this property cannot be set.
        /// </summary>
        public int renderQueue { get; set; } = 2000;
    }

    public partial class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public partial class Texture2D : Texture
    {
        private Color[] pixels = new Color[1];
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        /// <summary>
        /// Any non-empty byte array counts as loaded, and width, height and pixels stay as they
        /// were; Unity decodes PNG or JPG data, resizes the texture to it and returns false for
        /// data it cannot read.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }

    public partial class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        /// <summary>
        /// Nothing is allocated; Unity creates the render target here.
        /// </summary>
        public bool Create() { return true; }
        public void Release() { }
        public static RenderTexture active { get; set; }
    }

    public partial class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueueField = source.renderQueueField;
            foreach (var p in source.properties) properties[p.Key] = p.Value;
        }
        internal Material() { }

        public Shader shader { get; set; }
        private int renderQueueField = -1;
        public int renderQueue { get { return renderQueueField >= 0 ? renderQueueField : shader == null ? 2000 : shader.renderQueue; } set { renderQueueField = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        private T Get<T>(string key, T fallback) { return properties.TryGetValue(key, out object v) && v is T t ? t : fallback; }

        /// <summary>Every property is taken to exist, as the shaders here are placeholders.</summary>
        public bool HasProperty(string propertyName) { return true; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
        public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST_offset", Vector2.zero); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { properties[propertyName + "_ST_offset"] = offset; }
        public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_ST_scale", Vector2.one); }
        public void SetTextureScale(string propertyName, Vector2 scale) { properties[propertyName + "_ST_scale"] = scale; }
    }

    public partial class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public int vertexCount { get { return vertices.Length; } }

        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
        /// <summary>
        /// Every normal points back along z whatever the triangles; Unity works the normals out
        /// from the triangles.
        /// </summary>
        public void RecalculateNormals() { normals = vertices.Select(v => Vector3.back).ToArray(); }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>
        /// The submesh index is ignored and the list replaces all triangles; Unity sets only the
        /// named submesh.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }

        /// <summary>A unit quad or cube of vertices, for primitives.</summary>
        internal static Mesh Primitive(PrimitiveType type)
        {
            float h = 0.5f, d = type == PrimitiveType.Quad || type == PrimitiveType.Plane ? 0f : 0.5f;
            var m = new Mesh { name = type.ToString(), vertices = new[] { new Vector3(-h, -h, -d), new Vector3(h, h, d) } };
            m.RecalculateBounds();
            return m;
        }
    }

    public partial class MeshFilter : Component
    {
        private Mesh meshField;
        public Mesh sharedMesh { get { return meshField; } set { meshField = value; } }
        /// <summary>Unity hands out a copy of a shared mesh on first use; here the filter gets its own mesh once.</summary>
        public Mesh mesh
        {
            get { if (meshField == null) meshField = new Mesh(); return meshField; }
            set { meshField = value; }
        }
    }

    public partial class Renderer : Component
    {
        private Material[] mats = new Material[0];
        internal bool enabledField = true;

        public bool enabled { get { return enabledField; } set { enabledField = value; } }

        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { mats = new[] { value }; } }
        /// <summary>As in Unity, reading material gives the renderer its own copy of a shared material.</summary>
        public Material material
        {
            get
            {
                if (mats.Length == 0 || mats[0] == null) mats = new[] { new Material(Shader.Find("Diffuse")) };
                else if (!ownsMaterial) mats[0] = new Material(mats[0]);
                ownsMaterial = true;
                return mats[0];
            }
            set { mats = new[] { value }; ownsMaterial = true; }
        }
        [System.NonSerialized] private bool ownsMaterial;

        /// <summary>The world bounds of the mesh (or of a unit square when there is none) under the transform.</summary>
        public virtual Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : LocalBounds;
                return WorldBounds(transform, local);
            }
        }

        /// <summary>The local bounds used when no mesh is set: the measure of the object's text mesh, if any.</summary>
        protected virtual Bounds LocalBounds
        {
            get { TextMesh text = GetComponent<TextMesh>(); return text != null ? text.Measure() : new Bounds(Vector3.zero, Vector3.zero); }
        }

        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            var result = new Bounds(t.TransformPoint(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                result.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
            return result;
        }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public partial class TrailRenderer : Renderer
    {
        public float time { get; set; }
        public float startWidth { get; set; }
        public float endWidth { get; set; }
    }

    public partial class Font : Object
    {
        public Material material { get; set; } = new Material(Shader.Find("Font"));
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }

    public partial class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }

        /// <summary>A plain measure of the text, as no font is drawn: each character advances half the character
        /// size, each line is one character size high, and the anchor places the box on the object's origin.</summary>
        internal Bounds Measure()
        {
            string[] lines = (text ?? "").Split('\n');
            var size = string.IsNullOrEmpty(text) ? Vector3.zero : new Vector3(lines.Max(l => l.Length) * characterSize * 0.5f, lines.Length * characterSize, 0f);
            int a = (int)anchor;
            return new Bounds(new Vector3((0.5f - 0.5f * (a % 3)) * size.x, (0.5f * (a / 3) - 0.5f) * size.y, 0f), size);
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public partial class Camera : Behaviour
    {
        public static Camera main
        {
            // With no camera tagged MainCamera this falls back to the first camera found; Unity
            // returns null then.
            get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? allCameras.FirstOrDefault(); }
        }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }
        /// <summary>
        /// Unity gives the camera that is rendering at the moment, or null outside rendering; this
        /// stub always returns main.
        /// </summary>
        public static Camera current { get { return main; } }

        /// <summary>
        /// New cameras start orthographic here; in Unity they start in perspective.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = Color.black;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return aspectField > 0 ? aspectField : pixelWidth / (float)pixelHeight; } set { aspectField = value; } }
        private float aspectField;

        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; fieldOfView = other.fieldOfView;
            nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane; depth = other.depth; cullingMask = other.cullingMask;
            backgroundColor = other.backgroundColor; clearFlags = other.clearFlags; targetTexture = other.targetTexture; rect = other.rect;
            transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }

        /// <summary>Half the view's height at the given distance, in world units.</summary>
        private float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
        }

        /// <summary>Pixels (origin at the bottom left) and a distance along the view to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float half = HalfHeight(p.z);
            float u = (p.x - pixelWidth * 0.5f) / (pixelHeight * 0.5f) * half;
            float v = (p.y - pixelHeight * 0.5f) / (pixelHeight * 0.5f) * half;
            return transform.position + transform.right * u + transform.up * v + transform.forward * p.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float half = HalfHeight(local.z);
            if (half == 0) half = 1e-6f;
            return new Vector3(pixelWidth * 0.5f + local.x / half * pixelHeight * 0.5f, pixelHeight * 0.5f + local.y / half * pixelHeight * 0.5f, local.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
            Vector3 far = ScreenToWorldPoint(new Vector3(p.x, p.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
    }
}
