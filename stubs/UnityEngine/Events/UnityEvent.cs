// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T..>, UnityAction): ordered listeners; persistent ones are cloned by Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Persistent calls are what a scene or prefab wires in the inspector: serialized, so Instantiate copies them.
        [SerializeField] List<Delegate> m_PersistentCalls = new List<Delegate>();
        readonly List<Delegate> runtimeCalls = new List<Delegate>();

        protected void AddPersistentCall(Delegate call) => m_PersistentCalls.Add(call);
        protected void AddCall(Delegate call) => runtimeCalls.Add(call);
        protected void RemoveCall(Delegate call) => runtimeCalls.RemoveAll(c => c.Equals(call));
        public void RemoveAllListeners() => runtimeCalls.Clear();

        /// <summary>A snapshot, persistent calls first; as in Unity, calls on a destroyed object are skipped.</summary>
        protected Delegate[] Calls() => m_PersistentCalls.Concat(runtimeCalls).Where(c => !(c.Target is Object o) || o != null).ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        /// <summary>Stand-in host method: wires a listener as a scene or prefab would in the inspector.</summary>
        public void AddPersistentListener(UnityAction call) => AddPersistentCall(call);
        public void Invoke()
        {
            foreach (UnityAction call in Calls()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        /// <summary>Stand-in host method: wires a listener as a scene or prefab would in the inspector.</summary>
        public void AddPersistentListener(UnityAction<T0> call) => AddPersistentCall(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls()) call(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase { }
}
