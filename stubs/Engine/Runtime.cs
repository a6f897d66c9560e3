// Stand-in for the engine's message dispatch (private methods found by name, an exception logged
// and the frame going on), coroutines, Time, Debug, scenes and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> Cache = new();

        static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (Cache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
                if (m != null) break;
            }
            return Cache[key] = m;
        }

        public static void Send(Behaviour b, string name, params object[] args)
        {
            var m = Find(b.GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> All = new();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            All.Add(c);
            c.Advance();
            return c;
        }

        public static void Stop(Coroutine c)
        {
            if (c == null) return;
            c.done = true;
            All.Remove(c);
        }

        public static void StopInactive()
        {
            foreach (var c in All.Where(c => !c.owner || !c.owner.gameObject.activeInHierarchy).ToList()) Stop(c);
        }

        public static void Step()
        {
            foreach (var c in All.ToList())
                if (!c.done) c.Advance();
            All.RemoveAll(c => c.done);
        }
    }
}

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    /// <summary>A running routine: a yielded enumerator runs nested, to its end, before its parent goes on.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> _stack = new();
        float _resumeAt = float.MinValue;
        Coroutine _waitFor;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _stack.Push(routine);
        }

        internal void Advance()
        {
            if (Time.time + 1e-4f < _resumeAt) return;
            if (_waitFor != null && !_waitFor.done) return;
            _waitFor = null;
            while (!done)
            {
                if (_stack.Count == 0)
                {
                    done = true;
                    return;
                }
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        _resumeAt = Time.time + w.seconds;
                        return;
                    case Coroutine other:
                        if (other.done) continue;
                        _waitFor = other;
                        return;
                    case IEnumerator nested when !ReferenceEquals(nested, top):
                        _stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => StandIn.Engine.FrameTime;
    }

    public static class Debug
    {
        static string Text(object message) => message switch
        {
            null => "Null",
            Object o when !o => "null",
            _ => message.ToString(),
        };

        public static void Log(object message) => StandIn.Engine.Print(Text(message));
        /// <summary>
        /// The context is ignored here, while Unity uses it to point at that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogError(object message) => StandIn.Engine.Print("Error: " + Text(message));
        /// <summary>
        /// Only the first line of the exception's message is printed, followed by its stack trace.
        /// </summary>
        public static void LogException(Exception exception) =>
            StandIn.Engine.Print($"{exception.GetType().Name}: {exception.Message.Split('\n')[0]}\n{exception.StackTrace}", exception);
    }

}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal sealed class Data
        {
            public readonly string name;
            public Data(string name) { this.name = name; }
        }

        readonly Data _data;
        internal Scene(Data data) { _data = data; }
        public string name => _data?.name;
        public GameObject[] GetRootGameObjects() => _data == null ? Array.Empty<GameObject>() : StandIn.Engine.Roots(_data);
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new(StandIn.Engine.Active);
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => StandIn.Engine.RequestScene(sceneName);
    }
}
