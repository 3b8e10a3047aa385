// Stand-in for UnityEngine's rendering and physics shapes: Camera, Renderer, Mesh, Material, Shader, Texture, colliders. They hold values and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Object o in PlayerLoop.FindAll(typeof(Camera))) { Camera c = (Camera)o; if (c.enabled && c.tag == "MainCamera") return c; }
                return null;
            }
        }
        /// <summary>
        /// Returns the main camera here, while Unity gives the camera that is rendering at that
        /// moment.
        /// </summary>
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { List<Camera> l = new List<Camera>(); foreach (Object o in PlayerLoop.FindAll(typeof(Camera))) if (((Camera)o).enabled) l.Add((Camera)o); return l.ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }
        public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
        public float aspect { get { return pixelHeight == 0 ? 1f : pixelWidth / (float)pixelHeight; } }
        /// <summary>
        /// Empty in this stub, while Unity renders the camera's view on the call.
        /// </summary>
        public void Render() { }

        float HalfHeight(float z) { return orthographic ? orthographicSize : Math.Abs(z) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            Vector3 local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f) h = 1f;
            return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
        /// <summary>
        /// The ray direction here is always the camera's forward axis, so perspective rays are
        /// parallel, while Unity's rays pass from the camera through the given pixel.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward); }
        public Ray ViewportPointToRay(Vector3 p) { return new Ray(ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward); }
    }

    public class Renderer : Component
    {
        Material mMaterial;
        public bool enabled { get; set; } = true;
        public Material material { get { return mMaterial ?? (mMaterial = new Material(Shader.Find("Diffuse"))); } set { mMaterial = value; } }
        /// <summary>
        /// Here sharedMaterial is the same object as material, and reading either creates a Diffuse
        /// material when none is set; in Unity, reading material clones the shared material for
        /// this renderer, and sharedMaterial can be null.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { mMaterial = value; } }
        /// <summary>
        /// Only the first material is kept, while Unity keeps every element of the array.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } set { mMaterial = value != null && value.Length > 0 ? value[0] : null; } }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool castShadows { get; set; }
        public bool receiveShadows { get; set; }
        /// <summary>
        /// Unity sets this only when some camera sees the renderer; here it is only enabled and
        /// active.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                MeshFilter f = gameObject.GetComponents<MeshFilter>().Length > 0 ? gameObject.GetComponents<MeshFilter>()[0] : null;
                if (f == null || f.sharedMesh == null) return base.bounds;
                Bounds lb = f.sharedMesh.bounds;
                Bounds b = new Bounds(transform.TransformPoint(lb.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? lb.min.x : lb.max.x, (i & 2) == 0 ? lb.min.y : lb.max.y, (i & 4) == 0 ? lb.min.z : lb.max.z)));
                return b;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
        public Bounds localBounds { get; set; }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Mesh : Object
    {
        Vector3[] mVertices = new Vector3[0], mNormals = new Vector3[0];
        Vector2[] mUv = new Vector2[0], mUv2 = new Vector2[0];
        Color[] mColors = new Color[0];
        int[] mTriangles = new int[0];
        public Mesh() { name = ""; }
        public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector3[] normals { get { return (Vector3[])mNormals.Clone(); } set { mNormals = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector2[] uv { get { return (Vector2[])mUv.Clone(); } set { mUv = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])mUv2.Clone(); } set { mUv2 = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public Color[] colors { get { return (Color[])mColors.Clone(); } set { mColors = (Color[])(value ?? new Color[0]).Clone(); } }
        public int[] triangles { get { return (int[])mTriangles.Clone(); } set { mTriangles = (int[])(value ?? new int[0]).Clone(); } }
        public int vertexCount { get { return mVertices.Length; } }
        public Bounds bounds { get; set; }
        public void Clear() { mVertices = new Vector3[0]; mNormals = new Vector3[0]; mUv = new Vector2[0]; mUv2 = new Vector2[0]; mColors = new Color[0]; mTriangles = new int[0]; bounds = new Bounds(); }
        public void RecalculateBounds()
        {
            if (mVertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(mVertices[0], Vector3.zero);
            foreach (Vector3 v in mVertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[mVertices.Length];
            for (int i = 0; i + 2 < mTriangles.Length; i += 3)
            {
                int a = mTriangles[i], b = mTriangles[i + 1], c = mTriangles[i + 2];
                Vector3 f = Vector3.Cross(mVertices[b] - mVertices[a], mVertices[c] - mVertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            mNormals = n;
        }
        public void Optimize() { }
        public void MarkDynamic() { }
    }

    public class MeshFilter : Component
    {
        Mesh mMesh;
        /// <summary>
        /// Here mesh hands back the same object as sharedMesh, or an empty new Mesh when none is
        /// set, while Unity's mesh getter copies the shared mesh for this filter.
        /// </summary>
        public Mesh mesh { get { return mMesh ?? (mMesh = new Mesh()); } set { mMesh = value; } }
        public Mesh sharedMesh { get { return mMesh; } set { mMesh = value; } }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // An unknown name makes and keeps a new Shader here, where Unity's Shader.Find returns
            // null.
            if (!shaders.TryGetValue(name, out Shader s) || s == null) shaders[name] = s = new Shader { name = name };
            return s;
        }
        public int renderQueue { get { return name.IndexOf("Transparent", StringComparison.OrdinalIgnoreCase) >= 0 ? 3000 : 2000; } }
        public bool isSupported { get { return true; } }
        public static int PropertyToID(string name) { return Animator.StringToHash(name); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        int mQueue = -1;
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            mQueue = source.mQueue;
            CopyPropertiesFromMaterial(source);
        }
        public Material(string contents) { shader = Shader.Find("Diffuse"); name = ""; }

        public Shader shader { get; set; }
        public int renderQueue { get { return mQueue >= 0 ? mQueue : shader != null ? shader.renderQueue : 2000; } set { mQueue = value; } }
        public int passCount { get { return 1; } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        T Get<T>(string key, T def) { return props.TryGetValue(key, out object v) && v is T t ? t : def; }
        /// <summary>
        /// Always true here, while Unity reports whether the material's shader declares the
        /// property.
        /// </summary>
        public bool HasProperty(string propertyName) { return true; }
        public void SetColor(string n, Color c) { props[n] = c; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetTexture(string n, Texture t) { props[n] = t; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void SetFloat(string n, float v) { props[n] = v; }
        public float GetFloat(string n) { return Get(n, 0f); }
        public void SetInt(string n, int v) { props[n] = (float)v; }
        public int GetInt(string n) { return (int)Get(n, 0f); }
        public void SetVector(string n, Vector4 v) { props[n] = v; }
        public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
        public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST_offset"] = v; }
        public Vector2 GetTextureOffset(string n) { return Get(n + "_ST_offset", Vector2.zero); }
        public void SetTextureScale(string n, Vector2 v) { props[n + "_ST_scale"] = v; }
        public Vector2 GetTextureScale(string n) { return Get(n + "_ST_scale", Vector2.one); }
        public void EnableKeyword(string k) { keywords.Add(k); }
        public void DisableKeyword(string k) { keywords.Remove(k); }
        public bool IsKeywordEnabled(string k) { return keywords.Contains(k); }
        public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.props) props[kv.Key] = kv.Value; }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        protected int mWidth, mHeight;
        public virtual int width { get { return mWidth; } set { mWidth = value; } }
        public virtual int height { get { return mHeight; } set { mHeight = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
    }

    // A blank texture: pixels are kept, nothing is drawn.
    public class Texture2D : Texture
    {
        Color32[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { mWidth = width; mHeight = height; this.format = format; name = ""; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
        public TextureFormat format { get; private set; }
        public int mipmapCount { get { return 1; } }
        public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Fill(16, Color.white)); return t; } }
        public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Fill(16, Color.black)); return t; } }
        static Color[] Fill(int n, Color c) { Color[] a = new Color[n]; for (int i = 0; i < n; i++) a[i] = c; return a; }
        Color32[] Pixels { get { return pixels ?? (pixels = new Color32[Math.Max(0, mWidth * mHeight)]); } }
        public Color GetPixel(int x, int y) { return Pixels.Length == 0 ? Color.clear : Pixels[Mathf.Clamp(y, 0, mHeight - 1) * mWidth + Mathf.Clamp(x, 0, mWidth - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < mWidth && y < mHeight) Pixels[y * mWidth + x] = c; }
        public Color[] GetPixels() { Color[] r = new Color[Pixels.Length]; for (int i = 0; i < r.Length; i++) r[i] = Pixels[i]; return r; }
        public void SetPixels(Color[] colors) { for (int i = 0; i < colors.Length && i < Pixels.Length; i++) Pixels[i] = colors[i]; }
        public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { for (int i = 0; i < colors.Length && i < Pixels.Length; i++) Pixels[i] = colors[i]; }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int w, int h) { mWidth = w; mHeight = h; pixels = null; return true; }
        /// <summary>
        /// Empty in this stub, while Unity copies pixels from the active render target into the
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public byte[] EncodeToPNG() { return Png.Encode(mWidth, mHeight, Pixels); }
        /// <summary>
        /// Only checks the PNG signature and takes width and height from the header, leaving all
        /// pixels blank; Unity decodes the PNG or JPG image data.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            Resize((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
            return true;
        }
    }

    // Writes an RGBA PNG (blank when no pixels are given).
    internal static class Png
    {
        public static byte[] Encode(int w, int h, Color32[] px)
        {
            w = Math.Max(1, w); h = Math.Max(1, h);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = h - 1; y >= 0; y--)
                {
                    byte[] row = new byte[1 + w * 4];
                    if (px != null && px.Length >= w * h)
                        for (int x = 0; x < w; x++) { Color32 c = px[y * w + x]; row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a; }
                    z.Write(row, 0, row.Length);
                }
            MemoryStream o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(o, "IHDR", BE(w, h, 0x08060000, 0).AsSpan(0, 13).ToArray());
            Chunk(o, "IDAT", raw.ToArray());
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }
        static byte[] BE(params int[] v) { byte[] b = new byte[v.Length * 4]; for (int i = 0; i < v.Length; i++) { b[i * 4] = (byte)(v[i] >> 24); b[i * 4 + 1] = (byte)(v[i] >> 16); b[i * 4 + 2] = (byte)(v[i] >> 8); b[i * 4 + 3] = (byte)v[i]; } return b; }
        static void Chunk(Stream o, string type, byte[] data)
        {
            byte[] td = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(td, 0);
            data.CopyTo(td, 4);
            o.Write(BE(data.Length), 0, 4);
            o.Write(td, 0, td.Length);
            o.Write(BE((int)Crc(td)), 0, 4);
        }
        static uint Crc(byte[] d)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in d) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
            return c ^ 0xFFFFFFFF;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }

    /// <summary>
    /// No bounds override here, so the bounds have zero size at the object's position, while
    /// Unity's bounds cover the sphere.
    /// </summary>
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    /// <summary>
    /// Values are only stored; no physics step moves the body or applies gravity, as Unity would.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public Vector3 velocity { get; set; }
    }
}
