// Stand-in for Unity's rendering types (engine stand-in, not Unity's code): Camera projection,
// and Renderer, Material, Shader, Texture, Sprite, Light and ParticleSystem kept as plain data;
// nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Camera maps between screen pixels and world points with a pinhole projection built from
    /// fieldOfView, aspect and its transform. Renderer.material makes one copy of the shared
    /// material and then reuses it. Material keeps its properties in dictionaries, which its copy
    /// constructor duplicates.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        float aspectSet;

        /// <summary>Width over height of the screen unless set.</summary>
        public float aspect { get => aspectSet > 0f ? aspectSet : (float)Screen.width / Screen.height; set => aspectSet = value; }

        /// <summary>The first enabled camera on an active GameObject tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.cameras)
                    if (!c.destroyed && c.enabledField && c.go.activeInHierarchy && c.go.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>Screen pixels (origin bottom left) and a depth along the view direction to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f;
            var local = new Vector3(nx * th * aspect * p.z, ny * th * p.z, p.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>A world point to screen pixels; z is its distance along the view direction.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (l.z == 0f) return new Vector3(float.NaN, float.NaN, 0f);
            float nx = l.x / (l.z * th * aspect), ny = l.y / (l.z * th);
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, l.z);
        }
    }

    public class Renderer : Component
    {
        bool enabledField = true;
        Material shared;
        [NonSerialized] Material owned;
        public int sortingOrder;

        public bool enabled { get => enabledField; set => enabledField = value; }
        public Material sharedMaterial { get => shared; set => shared = value; }

        /// <summary>This renderer's own copy of its material, made on first access.</summary>
        public Material material
        {
            get
            {
                if (owned is null || !ReferenceEquals(owned, shared))
                {
                    owned = shared is null ? new Material((Shader)null) : new Material(shared) { name = shared.name + " (Instance)" };
                    shared = owned;
                }
                return owned;
            }
            set { shared = value; owned = null; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            lock (known)
            {
                // Any name gives a shader here, created once and reused, where Unity returns null
                // for a shader it cannot find.
                if (!known.TryGetValue(name, out var s)) known[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    /// <summary>Named floats, colours and textures.</summary>
    public class Material : Object
    {
        public Shader shader;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        internal override Object CloneObject()
        {
            return new Material(this);
        }

        public void SetColor(string n, Color c) => colors[n] = c;
        public Color GetColor(string n) => colors.TryGetValue(n, out var c) ? c : Color.white;
        public void SetFloat(string n, float f) => floats[n] = f;
        public float GetFloat(string n) => floats.TryGetValue(n, out var f) ? f : 0f;
        public void SetInt(string n, int i) => floats[n] = i;
        public void SetTexture(string n, Texture t) => textures[n] = t;

        /// <summary>The names of the floats (and ints) or the colours set on it.</summary>
        public string[] GetPropertyNames(MaterialPropertyType type) =>
            type == MaterialPropertyType.Float ? new List<string>(floats.Keys).ToArray() : new List<string>(colors.Keys).ToArray();
    }

    public enum MaterialPropertyType { Float, Vector }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color[Math.Max(0, width * height)];
        }

        internal override Object CloneObject()
        {
            var t = (Texture2D)base.CloneObject();
            t.pixels = (Color[])pixels.Clone();
            return t;
        }

        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = c; }
        public Color GetPixel(int x, int y) =>
            pixels.Length == 0 ? Color.clear : pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        /// <summary>
        /// Does nothing here, and GetPixel already reads the stored pixels; Unity uploads them to
        /// the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
    }

    public enum LightType { Spot, Directional, Point, Area }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        public bool enableEmission = true;
        public float startSize = 1f;
        public Color startColor = Color.white;
        internal float shapeRadius = 1f;

        /// <summary>Refers back to its system, so `var s = ps.shape; s.radius = r;` changes the system.</summary>
        public ShapeModule shape => new ShapeModule(this);

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public float radius { get => system.shapeRadius; set => system.shapeRadius = value; }
        }
    }
}
