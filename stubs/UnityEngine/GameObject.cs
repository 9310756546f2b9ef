// Stand-in for Unity's GameObject and Instantiate (engine stand-in, not Unity's code): components,
// activation, tags and layers, primitives, and the copy of a GameObject tree that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tf;
        internal bool isAsset;
        internal bool activeSelfField = true;
        string tagField = "Untagged";

        /// <summary>
        /// Any int is kept; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Init(name, rect, Engine.AssetMode);
            if (components != null)
                foreach (var t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        GameObject(string name, bool rect, bool asset) { Init(name, rect, asset); }

        void Init(string name, bool rect, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tf = rect ? new RectTransform() : new Transform();
            tf.go = this;
            comps.Add(tf);
            if (!isAsset) Engine.RegisterObject(this);
        }

        /// <summary>A GameObject with only its transform, not yet in the scene (for Instantiate).</summary>
        internal static GameObject CreateBare(string name, bool rect, bool asset) => new GameObject(name, rect, asset);

        public GameObject gameObject => this;
        public Transform transform => tf;

        /// <summary>
        /// Any string is accepted, and null becomes Untagged; Unity throws when a tag is not
        /// defined in its tag manager.
        /// </summary>
        public string tag { get => tagField; set => tagField = value ?? "Untagged"; }

        public bool activeSelf => activeSelfField;

        /// <summary>Active itself and all its parents (assets are never active in a scene).</summary>
        public bool activeInHierarchy => !isAsset && ActiveInTree;

        internal bool ActiveInTree
        {
            get
            {
                for (var t = tf; !(t is null); t = t.parentField)
                    if (!t.go.activeSelfField) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            var before = Engine.CaptureActivity(this);
            activeSelfField = value;
            Engine.ApplyActivity(before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) { tf.MakeRect(); return tf; }
            if (typeof(Transform).IsAssignableFrom(type)) return tf;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (!isAsset)
            {
                Engine.RegisterComponent(c);
                if (activeInHierarchy) Engine.Activate(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in comps) if (c is T t) r.Add(t);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !ActiveInTree) return default;
            foreach (var c in comps) if (c is T t) return t;
            foreach (var child in tf.children)
            {
                var r = child.go.GetComponentInChildren<T>(includeInactive);
                if (r != null) return r;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            Collect(this, includeInactive, r);
            return r.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> r)
        {
            if (!includeInactive && !g.ActiveInTree) return;
            foreach (var c in g.comps) if (c is T t) r.Add(t);
            foreach (var child in g.tf.children) Collect(child.go, includeInactive, r);
        }

        /// <summary>A named primitive with a collider and a MeshRenderer using a default material.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Only spheres get a SphereCollider; the other shapes get a BoxCollider sized to the
            // shape, and no MeshFilter is added. Unity gives capsules and cylinders a
            // CapsuleCollider, planes and quads a MeshCollider, and every primitive a MeshFilter.
            var g = new GameObject(type.ToString());
            if (type == PrimitiveType.Sphere) g.AddComponent<SphereCollider>();
            else
            {
                var b = g.AddComponent<BoxCollider>();
                if (type == PrimitiveType.Plane) b.size = new Vector3(10, 0, 10);
                else if (type == PrimitiveType.Quad) b.size = new Vector3(1, 1, 0);
                else if (type != PrimitiveType.Cube) b.size = new Vector3(1, 2, 1);
            }
            g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            return g;
        }
    }

    /// <summary>What Instantiate does: copies an object, or a GameObject tree with its components.</summary>
    internal static class Cloner
    {
        public sealed class Map : Dictionary<object, object>
        {
            public Map() : base(ReferenceEqualityComparer.Instance) { }
        }

        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original as GameObject ?? (original as Component)?.go;
            if (root is null)
            {
                var copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Map();
            var gos = new List<GameObject>();
            var pairs = new List<(Component src, Component dst)>();
            var dstRoot = CopyTree(root, null, map, gos, pairs);
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
            dstRoot.name = root.name + "(Clone)";
            if (place)
            {
                dstRoot.tf.localPositionField = position;
                dstRoot.tf.localRotationField = rotation;
            }
            if (!dstRoot.isAsset)
            {
                foreach (var g in gos)
                    foreach (var c in g.comps) if (!(c is Transform)) Engine.RegisterComponent(c);
                foreach (var g in gos)
                    if (g.activeInHierarchy)
                        foreach (var c in g.comps.ToArray()) Engine.Activate(c);
            }
            return original is GameObject ? dstRoot : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Map map, List<GameObject> gos, List<(Component, Component)> pairs)
        {
            var dst = GameObject.CreateBare(src.objName, src.tf is RectTransform, Engine.AssetMode);
            dst.activeSelfField = src.activeSelfField;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.tf] = dst.tf;
            pairs.Add((src.tf, dst.tf));
            if (!(parent is null))
            {
                dst.tf.parentField = parent;
                parent.children.Add(dst.tf);
            }
            gos.Add(dst);
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = dst;
                dst.comps.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.tf.children) CopyTree(child.go, dst.tf, map, gos, pairs);
            return dst;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Fields Instantiate copies, declared on exactly this type.</summary>
        static FieldInfo[] CopiedFields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out var fs)) return fs;
                bool builtIn = t.Assembly == typeof(Object).Assembly;
                var list = new List<FieldInfo>();
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    // Non-public script fields are skipped even when marked [SerializeField],
                    // which Unity copies. Fields whose type is a custom class are skipped even
                    // when the class is marked [Serializable], and Unity copies those by value.
                    if (!builtIn && (f.IsInitOnly || !f.IsPublic || !Serializable(f.FieldType)))
                        continue;
                    list.Add(f);
                }
                return fieldCache[t] = list.ToArray();
            }
        }

        /// <summary>Kinds Unity serializes in scripts: values, strings, enums, structs, object references,
        /// UnityEvents, and arrays or lists of those.</summary>
        static bool Serializable(Type t)
        {
            if (t.IsValueType || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return false;
        }

        internal static void CopyFields(Component src, Component dst, Map map)
        {
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in CopiedFields(t))
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
            if (src is Behaviour sb) ((Behaviour)dst).enabledField = sb.enabledField;
            dst.AfterCopy(src, map);
        }

        /// <summary>References into the copied tree point at the copies; arrays, lists, events and
        /// delegates are copied; other values are shared.</summary>
        public static object CopyValue(object v, Map map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) r.Add(CopyValue(x, map));
                return r;
            }
            if (v is Events.UnityEventBase e) return e.CloneFor(map);
            if (v is Delegate d) return Rebind(d, map);
            return v;
        }

        /// <summary>A delegate whose target is inside the copied tree is bound to the copy instead.</summary>
        public static Delegate Rebind(Delegate d, Map map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                var np = part;
                if (part.Target is Object o && map.TryGetValue(o, out var m))
                    np = Delegate.CreateDelegate(part.GetType(), m, part.Method);
                result = Delegate.Combine(result, np);
            }
            return result;
        }
    }
}
