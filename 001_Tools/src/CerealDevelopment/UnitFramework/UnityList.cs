using System;
using System.Collections;
using System.Collections.Generic;
using CerealDevelopment.LifetimeManagement;
using UnityEngine;

namespace CerealDevelopment.UnitFramework
{
    /// <summary>
    /// A list that reports every Add, Remove and Clear. Once maintained, it holds every live T,
    /// for as long as its owner lives.
    /// </summary>
    public class UnityList<T> : IEnumerable<T>, ILifetimePerceiver<T> where T : class
    {
        private readonly List<T> items = new List<T>();
        internal LifetimeMonoBehaviour owner;

        public event Action<T> Added;

        public event Action<T> Removed;

        public event Action<List<T>> Cleared;

        public int Count => items.Count;

        public T this[int index] => items[index];

        public void Add(T item)
        {
            items.Add(item);
            Added?.Invoke(item);
        }

        /// <summary>
        /// Adds the T components of the object, so a list can be built from one object.
        /// </summary>
        public void Add(GameObject gameObject)
        {
            foreach (var item in gameObject.GetComponents<T>())
                Add(item);
        }

        public bool Remove(T item)
        {
            if (!items.Remove(item))
                return false;
            Removed?.Invoke(item);
            return true;
        }

        public void Clear()
        {
            var removed = new List<T>(items);
            items.Clear();
            Cleared?.Invoke(removed);
        }

        public bool Contains(T item) => items.Contains(item);

        public int IndexOf(T item) => items.IndexOf(item);

        /// <summary>
        /// Keeps the list equal to the live T objects from now on, until its owner is disposed.
        /// </summary>
        public UnityList<T> MaintainWithDependents()
        {
            Perception.AddPerceiver(this, owner);
            return this;
        }

        void ILifetimePerceiver<T>.OnInitialized(T initialized) => Add(initialized);

        void ILifetimePerceiver<T>.OnDisposed(T disposed) => Remove(disposed);

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
