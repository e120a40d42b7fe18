// Stand-in for Unity.Collections (NativeArray, NativeList, NativeQueue, Allocator and the job field
// attributes): containers over managed arrays and queues, shared by every copy of the struct as
// native memory would be.
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Jobs;

namespace Unity.Collections
{
    public enum Allocator
    {
        TempJob,
        Persistent,
    }

    public enum NativeArrayOptions
    {
        ClearMemory,
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class WriteOnlyAttribute : Attribute
    {
    }

    /// <summary>A fixed-length view of a managed array; copies of the struct share the elements.</summary>
    public struct NativeArray<T> : IDisposable, IEnumerable<T> where T : struct
    {
        private T[] buffer;
        private int length;

        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException(nameof(length), "Length must be >= 0");
            buffer = new T[length];
            this.length = length;
        }

        /// <summary>A new array holding a copy of the elements of array.</summary>
        public NativeArray(NativeArray<T> array, Allocator allocator)
        {
            array.CheckCreated();
            buffer = new T[array.length];
            Array.Copy(array.buffer, buffer, array.length);
            length = array.length;
        }

        /// <summary>Views the first length elements of buffer without copying (NativeList.AsArray).</summary>
        internal NativeArray(T[] buffer, int length)
        {
            this.buffer = buffer;
            this.length = length;
        }

        public int Length => length;

        public bool IsCreated => buffer != null;

        public T this[int index]
        {
            get
            {
                CheckIndex(index);
                return buffer[index];
            }
            set
            {
                CheckIndex(index);
                buffer[index] = value;
            }
        }

        /// <summary>Lets go of the elements in this copy; other copies keep them.</summary>
        public void Dispose()
        {
            buffer = null;
            length = 0;
        }

        /// <summary>Completes inputDeps, then disposes; the returned handle is already complete.</summary>
        public JobHandle Dispose(JobHandle inputDeps)
        {
            inputDeps.Complete();
            Dispose();
            return default;
        }

        public T[] ToArray()
        {
            CheckCreated();
            var result = new T[length];
            Array.Copy(buffer, result, length);
            return result;
        }

        public IEnumerator<T> GetEnumerator()
        {
            CheckCreated();
            T[] items = buffer;
            int count = length;
            for (int i = 0; i < count; i++)
                yield return items[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void CheckCreated()
        {
            if (buffer == null)
                throw new ObjectDisposedException("NativeArray", "The NativeArray has been disposed or was never created.");
        }

        private void CheckIndex(int index)
        {
            CheckCreated();
            if ((uint)index >= (uint)length)
                throw new IndexOutOfRangeException($"Index {index} is out of range of '{length}' Length.");
        }
    }

    /// <summary>A growable list; copies of the struct share one store, so a job's copy writes into the owner's list.</summary>
    public struct NativeList<T> : IDisposable where T : unmanaged
    {
        private sealed class Store
        {
            public T[] items;
            public int length;
        }

        private Store store;

        public NativeList(Allocator allocator) : this(1, allocator)
        {
        }

        public NativeList(int initialCapacity, Allocator allocator)
        {
            if (initialCapacity < 0)
                throw new ArgumentOutOfRangeException(nameof(initialCapacity), "Capacity must be >= 0");
            store = new Store { items = new T[initialCapacity], length = 0 };
        }

        public int Length => Data.length;

        public bool IsCreated => store != null;

        public T this[int index]
        {
            get
            {
                Store data = Data;
                CheckIndex(data, index);
                return data.items[index];
            }
            set
            {
                Store data = Data;
                CheckIndex(data, index);
                data.items[index] = value;
            }
        }

        public void Add(in T value)
        {
            Store data = Data;
            EnsureCapacity(data, data.length + 1);
            data.items[data.length++] = value;
        }

        public void Clear()
        {
            Data.length = 0;
        }

        /// <summary>Moves the last element into index and shortens the list by one.</summary>
        public void RemoveAtSwapBack(int index)
        {
            Store data = Data;
            CheckIndex(data, index);
            int last = data.length - 1;
            data.items[index] = data.items[last];
            data.items[last] = default;
            data.length = last;
        }

        /// <summary>Sets the length; slots added by growing hold default values whatever the options.</summary>
        public void Resize(int length, NativeArrayOptions options)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException(nameof(length), "Length must be >= 0");
            Store data = Data;
            EnsureCapacity(data, length);
            if (length > data.length)
                Array.Clear(data.items, data.length, length - data.length);
            data.length = length;
        }

        /// <summary>A view of the current elements, sharing their storage until the list next grows past its capacity.</summary>
        public NativeArray<T> AsArray()
        {
            Store data = Data;
            return new NativeArray<T>(data.items, data.length);
        }

        public NativeArray<T> ToArray(Allocator allocator)
        {
            Store data = Data;
            var copy = new T[data.length];
            Array.Copy(data.items, copy, data.length);
            return new NativeArray<T>(copy, data.length);
        }

        /// <summary>Lets go of the store in this copy.</summary>
        public void Dispose()
        {
            store = null;
        }

        private Store Data
        {
            get
            {
                if (store == null)
                    throw new ObjectDisposedException("NativeList", "The NativeList has been disposed or was never created.");
                return store;
            }
        }

        private static void EnsureCapacity(Store data, int needed)
        {
            if (needed <= data.items.Length)
                return;
            int capacity = Math.Max(needed, Math.Max(4, data.items.Length * 2));
            var grown = new T[capacity];
            Array.Copy(data.items, grown, data.length);
            data.items = grown;
        }

        private static void CheckIndex(Store data, int index)
        {
            if ((uint)index >= (uint)data.length)
                throw new IndexOutOfRangeException($"Index {index} is out of range in NativeList of '{data.length}' Length.");
        }
    }

    /// <summary>A first-in first-out queue; copies of the struct (and its parallel writers) share one queue.</summary>
    public struct NativeQueue<T> : IDisposable where T : unmanaged
    {
        internal sealed class Store
        {
            public readonly Queue<T> items = new Queue<T>();
        }

        private Store store;

        public NativeQueue(Allocator allocator)
        {
            store = new Store();
        }

        public bool IsCreated => store != null;

        public void Enqueue(T value)
        {
            Data.items.Enqueue(value);
        }

        public bool TryDequeue(out T item) => Data.items.TryDequeue(out item);

        public void Clear()
        {
            Data.items.Clear();
        }

        /// <summary>Lets go of the queue in this copy.</summary>
        public void Dispose()
        {
            store = null;
        }

        public ParallelWriter AsParallelWriter() => new ParallelWriter(Data);

        private Store Data
        {
            get
            {
                if (store == null)
                    throw new ObjectDisposedException("NativeQueue", "The NativeQueue has been disposed or was never created.");
                return store;
            }
        }

        /// <summary>Adds to the queue it was made from.</summary>
        public struct ParallelWriter
        {
            private readonly Store store;

            internal ParallelWriter(Store store)
            {
                this.store = store;
            }

            public void Enqueue(T value)
            {
                store.items.Enqueue(value);
            }
        }
    }
}
