// Stand-in for Unity's player loop (engine stand-in, not Unity's code): the host's handle on scenes
// and frames, the script life cycle (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable,
// OnDestroy, OnLevelWasLoaded), coroutines and deferred destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The host builds scene i's GameObjects (called inside LoadScene).</summary>
        public static Action<int> SceneBuilder;
        /// <summary>Every line a person would see or hear goes here.</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>While true, new GameObjects (and their components) are assets: never in a scene,
        /// no life cycle.</summary>
        public static bool AssetMode;
        public static bool QuitRequested { get; internal set; }

        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> rigidbodies = new List<Rigidbody>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Object> pendingDestroy = new List<Object>();
        internal static int pendingLoad = -1;
        static bool anyDestroyed;

        /// <summary>Unloads the scene and forgets all objects and engine state.</summary>
        public static void Reset()
        {
            // The scripts' own OnDestroy empties the game's static lists, as leaving a scene does.
            Unload();
            anyDestroyed = false;
            QuitRequested = false;
            AssetMode = false;
            Screen.Reset();
            Input.Reset();
            GUI.Reset();
            RenderSettings.Reset();
            WWW.Reset();
        }

        /// <summary>Live scene GameObjects, roots and children, active or not, in creation order.</summary>
        public static List<GameObject> SceneObjects()
        {
            var r = new List<GameObject>();
            foreach (var g in sceneObjects) if (!g.destroyed) r.Add(g);
            return r;
        }

        /// <summary>Destroys every scene object, lets the host build scene i, then OnLevelWasLoaded(i).</summary>
        public static void LoadScene(int index)
        {
            Unload();
            SceneBuilder?.Invoke(index);
            var args = new object[] { index };
            foreach (var c in components.ToArray())
                if (!c.destroyed && c.msgs.OnLevelWasLoaded != null && c.awoken && c.go.activeInHierarchy)
                    Call(c, c.msgs.OnLevelWasLoaded, args);
            Out.WriteLine("scene: " + index + " loaded");
        }

        /// <summary>Destroys every scene object (OnDestroy) and forgets them.</summary>
        static void Unload()
        {
            var all = SceneObjects();
            var comps = new List<Component>();
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.comps) { c.destroyed = true; comps.Add(c); }
            }
            sceneObjects.Clear();
            components.Clear();
            colliders.Clear();
            rigidbodies.Clear();
            cameras.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            Physics.Reset();
            pendingLoad = -1;
            foreach (var c in comps) Retire(c);
        }

        /// <summary>One frame of Time.deltaTime.</summary>
        public static void Frame()
        {
            // 1. Start, until no component is left to start.
            for (bool any = true; any;)
            {
                any = false;
                for (int i = 0; i < components.Count; i++)
                {
                    var c = components[i];
                    if (c.started || !c.awoken || c.destroyed || !IsEnabled(c) || !c.go.activeInHierarchy) continue;
                    c.started = true;
                    any = true;
                    if (c.msgs.Start != null) Call(c, c.msgs.Start, null);
                }
            }
            // 2. Update
            CallAll(m => m.Update, false);
            // 3. Coroutines
            WWW.ReportFinished();
            // Coroutines resume and physics steps once, both after Update; Unity runs its physics
            // step before Update, zero or more times per frame.
            StepCoroutines();
            // 4. Physics
            Physics.Step();
            // 5. LateUpdate
            CallAll(m => m.LateUpdate, false);
            // 6. OnGUI
            GUI.Drawn.Clear();
            // OnGUI runs once per frame here; Unity may call it several times a frame, once for
            // each GUI event such as layout and repaint.
            CallAll(m => m.OnGUI, true);
            // 7. End of frame: destroys, then a pending level load.
            ProcessDestroys();
            if (pendingLoad >= 0)
            {
                int i = pendingLoad;
                pendingLoad = -1;
                LoadScene(i);
            }
            Compact();
            // 8. Input pulses end.
            Input.EndFrame();
        }

        static void CallAll(Func<Messages, MethodInfo> pick, bool gui)
        {
            int n = components.Count;
            for (int i = 0; i < n; i++)
            {
                var c = components[i];
                if (!c.started || c.destroyed) continue;
                var m = pick(c.msgs);
                if (m == null || !IsEnabled(c) || !c.go.activeInHierarchy) continue;
                if (gui) GUI.BeginCall();
                Call(c, m, null);
            }
        }

        static bool IsEnabled(Component c) => !(c is Behaviour b) || b.enabledField;

        // ---- registration and activation ----

        internal static void RegisterObject(GameObject g) => sceneObjects.Add(g);

        internal static void RegisterComponent(Component c)
        {
            c.msgs = Messages.For(c.GetType());
            if (c is Transform) return;
            components.Add(c);
            if (c is Collider col) colliders.Add(col);
            else if (c is Rigidbody rb) rigidbodies.Add(rb);
            else if (c is Camera cam) cameras.Add(cam);
        }

        /// <summary>Awake (once), then OnEnable if enabled, for a component whose GameObject is active.</summary>
        internal static void Activate(Component c)
        {
            if (c.destroyed || c.go.isAsset || !c.go.activeInHierarchy) return;
            if (c.msgs == null) c.msgs = Messages.For(c.GetType());
            if (!c.awoken)
            {
                c.awoken = true;
                if (c.msgs.Awake != null) Call(c, c.msgs.Awake, null);
                if (c.destroyed || !c.go.activeInHierarchy) return;
            }
            if (IsEnabled(c) && !c.enabledState)
            {
                c.enabledState = true;
                if (c.msgs.OnEnable != null) Call(c, c.msgs.OnEnable, null);
            }
        }

        internal static void Deactivate(Component c)
        {
            if (!c.enabledState) return;
            c.enabledState = false;
            if (c.msgs.OnDisable != null) Call(c, c.msgs.OnDisable, null);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go is null || b.go.isAsset || b.destroyed) return;
            if (b.enabledField) Activate(b);
            else Deactivate(b);
        }

        internal static List<(GameObject, bool)> CaptureActivity(GameObject root)
        {
            var r = new List<(GameObject, bool)>();
            if (root is null || root.isAsset) return r;
            void Walk(GameObject g)
            {
                r.Add((g, g.activeInHierarchy));
                foreach (var ch in g.tf.children) Walk(ch.go);
            }
            Walk(root);
            return r;
        }

        /// <summary>Runs Awake/OnEnable or OnDisable for every object whose activeInHierarchy changed.</summary>
        internal static void ApplyActivity(List<(GameObject, bool)> before)
        {
            foreach (var (g, was) in before)
            {
                if (g.destroyed || g.activeInHierarchy == was) continue;
                foreach (var c in g.comps.ToArray())
                {
                    if (g.activeInHierarchy) Activate(c);
                    else Deactivate(c);
                }
            }
        }

        // ---- destruction ----

        internal static void RequestDestroy(Object o)
        {
            if (o is null || o.destroyed || o.destroyPending) return;
            o.destroyPending = true;
            pendingDestroy.Add(o);
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy;
                pendingDestroy = new List<Object>();
                foreach (var o in list)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject g) DestroyTree(g);
                    else if (o is Component c) DestroyComponent(c);
                    else o.destroyed = true;
                }
            }
        }

        static void DestroyTree(GameObject root)
        {
            var gos = new List<GameObject>();
            void Walk(GameObject g) { gos.Add(g); foreach (var ch in g.tf.children) Walk(ch.go); }
            Walk(root);
            var comps = new List<Component>();
            foreach (var g in gos)
            {
                g.destroyed = true;
                foreach (var c in g.comps) { c.destroyed = true; comps.Add(c); }
            }
            root.tf.parentField?.children.Remove(root.tf);
            anyDestroyed = true;
            foreach (var c in comps) Retire(c);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Transform) { c.destroyPending = false; return; } // Unity refuses to destroy a transform
            c.destroyed = true;
            c.go?.comps.Remove(c);
            anyDestroyed = true;
            Retire(c);
        }

        /// <summary>OnDisable and OnDestroy for a component already marked destroyed.</summary>
        static void Retire(Component c)
        {
            if (c.msgs == null || c.go.isAsset) return;
            if (c.enabledState)
            {
                c.enabledState = false;
                if (c.msgs.OnDisable != null) Call(c, c.msgs.OnDisable, null);
            }
            if (c.awoken && c.msgs.OnDestroy != null) Call(c, c.msgs.OnDestroy, null);
        }

        static void Compact()
        {
            if (!anyDestroyed) return;
            anyDestroyed = false;
            sceneObjects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            rigidbodies.RemoveAll(c => c.destroyed);
            cameras.RemoveAll(c => c.destroyed);
        }

        // ---- messages ----

        /// <summary>Invokes a script message; an exception is reported as Unity's console would and
        /// the frame goes on.</summary>
        internal static void Call(Component c, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, m.Name);
            }
            catch (Exception ex)
            {
                Report(ex, c.GetType().Name, m.Name);
            }
        }

        internal static void Report(Exception ex, string script, string method)
        {
            Out.WriteLine("exception: " + ex.GetType().Name + ": " + ex.Message + " at " + script + "." + method);
        }

        /// <summary>Sends a message with one argument to every awoken script on an active GameObject
        /// (used for trigger messages, which Unity sends to disabled scripts too).</summary>
        internal static void SendToScripts(GameObject g, Func<Messages, MethodInfo> pick, object arg)
        {
            if (g is null || g.destroyed || !g.activeInHierarchy) return;
            var args = new[] { arg };
            foreach (var c in g.comps.ToArray())
            {
                if (c.destroyed || !c.awoken || c.msgs == null) continue;
                var m = pick(c.msgs);
                if (m != null) Call(c, m, args);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e, string method)
        {
            var co = new Coroutine { owner = owner, method = method };
            if (e == null) { co.done = true; return co; }
            co.stack.Push(e);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        static void Step(Coroutine co)
        {
            co.waitingFor = null;
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex)
                {
                    Report(ex, co.owner.GetType().Name, co.method);
                    co.done = true;
                    return;
                }
                if (!moved) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
                co.waitingFor = y;
                return;
            }
            co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitingFor)
            {
                case WWW w: return w.reported;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void StepCoroutines()
        {
            if (coroutines.Count == 0) return;
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner == null || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    /// <summary>The message methods of one script type, found by name on the type and its bases,
    /// whatever their access; cached per type.</summary>
    internal sealed class Messages
    {
        /// <summary>
        /// No FixedUpdate, OnTriggerStay or collision messages are looked up, so script methods
        /// with those names are never called here, though Unity sends them.
        /// </summary>
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy,
            OnTriggerEnter, OnTriggerExit, OnLevelWasLoaded;

        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        public static Messages For(Type t)
        {
            lock (cache)
            {
                if (cache.TryGetValue(t, out var m)) return m;
                m = new Messages
                {
                    Awake = Find(t, "Awake", 0),
                    OnEnable = Find(t, "OnEnable", 0),
                    Start = Find(t, "Start", 0),
                    Update = Find(t, "Update", 0),
                    LateUpdate = Find(t, "LateUpdate", 0),
                    OnGUI = Find(t, "OnGUI", 0),
                    OnDisable = Find(t, "OnDisable", 0),
                    OnDestroy = Find(t, "OnDestroy", 0),
                    OnTriggerEnter = Find(t, "OnTriggerEnter", 1),
                    OnTriggerExit = Find(t, "OnTriggerExit", 1),
                    OnLevelWasLoaded = Find(t, "OnLevelWasLoaded", 1),
                };
                return cache[t] = m;
            }
        }

        static MethodInfo Find(Type t, string name, int parameters)
        {
            for (var k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
                foreach (var m in k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsAbstract && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters)
                        return m;
            return null;
        }
    }
}
