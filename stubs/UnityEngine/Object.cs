// Stand-in for Unity's Object, Component, Behaviour and MonoBehaviour (engine stand-in, not Unity's
// code): names, instance ids, Unity's equality (a destroyed object equals null), Instantiate,
// deferred Destroy, enabled, coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        internal string objName = "";
        internal bool destroyed;
        internal bool destroyPending;

        public string name
        {
            get => this is Component c && !(c.go is null) ? c.go.objName : objName;
            set
            {
                if (this is Component c && !(c.go is null)) c.go.objName = value ?? "";
                else objName = value ?? "";
            }
        }

        public int GetInstanceID() => id;

        static bool IsNull(Object o) => o is null || o.destroyed;

        /// <summary>As Unity: a destroyed object equals null; two references compare as references.</summary>
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return IsNull(b);
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Copy of a non-GameObject object (materials, textures, clips): fields copied, new id.</summary>
        internal virtual Object CloneObject()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++nextId;
            o.destroyed = false;
            o.destroyPending = false;
            return o;
        }

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Instantiate(original, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.RequestDestroy(obj);
    }

    public class Component : Object
    {
        internal GameObject go;
        internal Messages msgs;
        internal bool awoken, started, enabledState;

        public GameObject gameObject => go;
        public Transform transform => go?.tf;
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Built-in components with state that a plain field copy cannot carry fix it up here.</summary>
        internal virtual void AfterCopy(Component source, Cloner.Map map) { }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => enabledField && !(go is null) && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Finds the method by name on this script's type or its bases, whatever its access.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = null;
            for (var t = GetType(); t != null && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (mi.Name == methodName && mi.GetParameters().Length <= 1) { m = mi; break; }
            if (m == null) throw new ArgumentException("Coroutine '" + methodName + "' couldn't be started!");
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            var e = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            return Engine.StartCoroutine(this, e, methodName);
        }
    }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string method;
        internal System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object waitingFor;
        internal bool done;
    }
}
