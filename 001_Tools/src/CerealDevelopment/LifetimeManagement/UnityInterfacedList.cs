using System.Collections.Generic;

namespace CerealDevelopment.LifetimeManagement
{
    /// <summary>
    /// A list of objects held by an interface, owned by one behaviour; it stays usable until
    /// disposed.
    /// </summary>
    public class UnityInterfacedList<T> where T : class
    {
        private List<T> items;

        public UnityInterfacedList() : this(null, 0)
        {
        }

        public UnityInterfacedList(UnityEngine.Object owner, int capacity)
        {
            items = new List<T>(capacity);
        }

        public List<T> UnderlyingList => items;

        public bool IsCreated => items != null;

        public int Count => items.Count;

        public T this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public void Add(T item) => items.Add(item);

        public bool Remove(T item) => items.Remove(item);

        public void RemoveAt(int index) => items.RemoveAt(index);

        public void Dispose() => items = null;
    }
}
