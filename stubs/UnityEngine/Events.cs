// Stand-in for UnityEngine.Events: the UnityAction delegates and UnityEvent, a list of listeners
// called in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>Removes every registration of the same method on the same target.</summary>
        public void RemoveListener(UnityAction call) => listeners.RemoveAll(l => l == call);

        /// <summary>Calls the listeners present when it starts, in the order they were added.</summary>
        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
                listener();
        }
    }
}
