// Stand-in for the engine's UnityEvent: real listeners, added, removed and invoked in order; a listener
// whose object is destroyed is skipped, as the engine does.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected static bool Alive(Delegate call) => call.Target is not Object o || o;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _calls = new();
        public void AddListener(UnityAction call) => _calls.Add(call);
        public void RemoveListener(UnityAction call) => _calls.Remove(call);
        public void Invoke()
        {
            foreach (var call in _calls.ToArray())
                if (Alive(call)) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _calls = new();
        public void AddListener(UnityAction<T0> call) => _calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _calls.Remove(call);
        public void Invoke(T0 arg0)
        {
            foreach (var call in _calls.ToArray())
                if (Alive(call)) call(arg0);
        }
    }
}
