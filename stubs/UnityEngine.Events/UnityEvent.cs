// Stand-in for Unity's event classes (UnityEngine.Events, a host that is not rebuilt): listeners added
// at run time, called in the order added; a throw reaches the caller, as in Unity. The classes are not [Serializable], so Instantiate leaves a clone's events fresh, as run-time
// listeners are not copied in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void addListener(Delegate call)
        {
            if (call != null) listeners.Add(call);
        }

        /// <summary>Removes every listener with the same target and method, as Unity does.</summary>
        protected void removeListener(Delegate call)
        {
            if (call != null) listeners.RemoveAll(d => d.Target == call.Target && d.Method == call.Method);
        }

        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>Calls each listener present when the call starts.</summary>
        protected void invoke(Action<Delegate> call)
        {
            foreach (Delegate listener in listeners.ToArray())
            {
                call(listener);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => addListener(call);
        public void RemoveListener(UnityAction call) => removeListener(call);
        public void Invoke() => invoke(d => ((UnityAction)d)());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => addListener(call);
        public void RemoveListener(UnityAction<T0> call) => removeListener(call);
        public void Invoke(T0 arg0) => invoke(d => ((UnityAction<T0>)d)(arg0));
    }
}
