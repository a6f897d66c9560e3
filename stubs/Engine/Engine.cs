// Stand-in for the engine's player loop: the live objects, the lifecycle messages in the engine's
// order, fixed 0.02 s frames, end-of-frame destruction and scene loading from builders that the host
// registers. The host and the tests drive it through this class.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        static readonly List<GameObject> Objects = new();
        static readonly List<Object> PendingDestroy = new();
        static readonly Dictionary<string, Action> Builders = new();
        static string _pendingScene;
        static int _quiet;

        /// <summary>The scene whose objects get messages; objects made while it builds belong to it.</summary>
        internal static Scene.Data Active { get; private set; } = new("Untitled");
        internal static Scene.Data Building => _prefabMode ? null : Active;
        internal static readonly Scene.Data Persistent = new("DontDestroyOnLoad");
        static bool _prefabMode;

        public static long FrameCount { get; private set; }
        /// <summary>Every line Debug printed, in order.</summary>
        public static readonly List<string> Log = new();
        /// <summary>Every exception logged, as the engine logs one thrown by a message.</summary>
        public static readonly List<Exception> Exceptions = new();
        /// <summary>Where Debug's lines go besides Log (the host prints them).</summary>
        public static Action<string> Output;

        public static void RegisterScene(string name, Action build) => Builders[name] = build;

        /// <summary>Forgets every object, scene, input, tween and log line: a fresh start.</summary>
        public static void Reset()
        {
            // Objects of the last run read as destroyed, so statics that still point at them are null.
            foreach (var o in Objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            Objects.Clear();
            PendingDestroy.Clear();
            Coroutines.All.Clear();
            Builders.Clear();
            _pendingScene = null;
            Active = new Scene.Data("Untitled");
            FrameCount = 0;
            Log.Clear();
            Exceptions.Clear();
            UnityEngine.Random.InitState(0);
            DG.Tweening.DOTween.ResetAll();
            Screen.Reset();
            Input.Reset();
        }

        /// <summary>Builds a prefab: what build makes belongs to no scene and gets no messages.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            var was = _prefabMode;
            _prefabMode = true;
            try { return build(); }
            finally { _prefabMode = was; }
        }

        internal static void Register(GameObject go) => Objects.Add(go);

        internal static IEnumerable<GameObject> SceneObjects() =>
            Objects.Where(o => !o.destroyed && o.sceneData != null && (o.sceneData == Active || o.sceneData == Persistent));

        internal static GameObject[] Roots(Scene.Data s) =>
            Objects.Where(o => !o.destroyed && o.sceneData == s && o.transform.parent == null).ToArray();

        /// <summary>The roots of the active scene, then those kept across loads.</summary>
        public static GameObject[] RootObjects() => Roots(Active).Concat(Roots(Persistent)).ToArray();

        static bool Live(GameObject go) => go.sceneData != null && _quiet == 0 && (go.sceneData == Active || go.sceneData == Persistent);

        // ---- scenes ----

        public static void LoadScene(string name)
        {
            if (!Builders.TryGetValue(name, out var build))
                throw new ArgumentException($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
            foreach (var root in Roots(Active)) DestroyNow(root);
            Objects.RemoveAll(o => o.destroyed);
            Active = new Scene.Data(name);
            _quiet++;
            try { build(); }
            finally { _quiet--; }
            // Awake once the whole scene is built, the injection scopes first.
            var all = Objects.Where(o => o.sceneData == Active).SelectMany(o => o.components.OfType<Behaviour>()).ToList();
            foreach (var b in all.Where(b => b is VContainer.Unity.LifetimeScope).Concat(all.Where(b => b is not VContainer.Unity.LifetimeScope)))
                Wake(b);
        }

        internal static void RequestScene(string name)
        {
            if (!Builders.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            _pendingScene = name;
        }

        // ---- lifecycle ----

        static void Wake(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy || !Live(b.gameObject)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Send(b, "Awake");
            }
            if (b.enabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableSent = true;
                Messages.Send(b, "OnEnable");
            }
        }

        static void Sleep(Behaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            Messages.Send(b, "OnDisable");
        }

        /// <summary>While quiet, new objects and components get no messages (a scene or a copy being built).</summary>
        internal static void Quiet(bool on) => _quiet += on ? 1 : -1;

        internal static void WakeTree(GameObject root)
        {
            foreach (var b in root.GetComponentsInChildren<Behaviour>()) Wake(b);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b) Wake(b);
        }

        internal static List<Behaviour> ActiveBehaviours(GameObject go) =>
            go.GetComponentsInChildren<Behaviour>(true).Where(b => b.enableSent).ToList();

        internal static void ActivationChanged(GameObject go, List<Behaviour> before)
        {
            foreach (var b in before.Where(b => !b.isActiveAndEnabled)) Sleep(b);
            if (!go.activeInHierarchy) Coroutines.StopInactive();
            WakeTree(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.isActiveAndEnabled) Wake(b);
            else Sleep(b);
        }

        internal static void Destroy(Object obj)
        {
            if (obj is not null && !obj.destroyed && !PendingDestroy.Contains(obj)) PendingDestroy.Add(obj);
        }

        static bool Doomed(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (PendingDestroy.Contains(t.gameObject)) return true;
            return false;
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                    foreach (var c in go.components.ToList()) DestroyComponent(c);
                    go.transform.DetachForDestroy();
                    go.destroyed = true;
                    break;
                // Destroying a Transform here destroys its whole GameObject; the engine refuses to
                // destroy a Transform component and logs an error instead.
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Sleep(b);
                if (b.awoken) Messages.Send(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- frames ----

        static IEnumerable<Behaviour> Running() =>
            SceneObjects().Where(o => !Doomed(o)).SelectMany(o => o.components.OfType<Behaviour>())
                .Where(b => !b.destroyed && b.isActiveAndEnabled).ToList();

        static void RunStarts()
        {
            foreach (var b in Running().Where(b => !b.started))
            {
                if (b.destroyed || !b.isActiveAndEnabled) continue;
                b.started = true;
                Messages.Send(b, "Start");
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in Running())
                if (!b.destroyed && b.isActiveAndEnabled && b.started) Messages.Send(b, message);
        }

        /// <summary>One frame: FixedUpdate and physics, Update, coroutines, tweens, LateUpdate, then
        /// destruction and a pending scene load.</summary>
        public static void Frame()
        {
            FrameCount++;
            Input.BeginFrame();
            // Game time is exactly FrameCount times 0.02 s, so frame 50 reads 1.0 s and every
            // frame lasts the same; the engine's Time.time follows real elapsed time and varies
            // from frame to frame.
            Time.time = (float)(FrameCount * (double)FrameTime);
            RunStarts();
            // FixedUpdate and the physics step run exactly once per frame here; the engine runs
            // them zero or more times per frame, as many fixed steps as the elapsed time covers.
            Broadcast("FixedUpdate");
            Physics.Step(FrameTime);
            RunStarts();
            Broadcast("Update");
            Coroutines.Step();
            DG.Tweening.DOTween.Step(FrameTime);
            Broadcast("LateUpdate");
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (PendingDestroy.Count > 0)
            {
                var batch = PendingDestroy.ToList();
                PendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            Objects.RemoveAll(o => o.destroyed);
            Coroutines.StopInactive();
            if (_pendingScene != null)
            {
                var s = _pendingScene;
                _pendingScene = null;
                LoadScene(s);
            }
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            var frames = (int)Math.Round(seconds / FrameTime);
            for (var i = 0; i < frames; i++) Frame();
        }

        internal static void Print(string line, Exception e = null)
        {
            Log.Add(line);
            if (e != null) Exceptions.Add(e);
            Output?.Invoke(line);
        }
    }
}
