// Stand-in for Unity.Jobs, Unity.Burst and UnityEngine.Jobs: jobs run on the calling thread when they
// are scheduled, so every handle is already complete; Burst is only an attribute.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Jobs
{
    public interface IJob
    {
        void Execute();
    }

    public interface IJobParallelFor
    {
        void Execute(int index);
    }

    /// <summary>The handle of a job that has already run.</summary>
    public struct JobHandle
    {
        public void Complete()
        {
        }
    }

    public static class IJobExtensions
    {
        /// <summary>Runs the job now, on this thread.</summary>
        public static JobHandle Schedule<T>(this T jobData, JobHandle dependsOn = default) where T : struct, IJob
        {
            dependsOn.Complete();
            jobData.Execute();
            return default;
        }
    }

    public static class IJobParallelForExtensions
    {
        /// <summary>Runs Execute(i) for every i in [0, arrayLength) now, in order, on this thread.</summary>
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount, JobHandle dependsOn = default)
            where T : struct, IJobParallelFor
        {
            dependsOn.Complete();
            for (int i = 0; i < arrayLength; i++)
                jobData.Execute(i);
            return default;
        }
    }
}

namespace Unity.Burst
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Assembly)]
    public class BurstCompileAttribute : Attribute
    {
        public bool CompileSynchronously { get; set; }
    }
}

namespace UnityEngine.Jobs
{
    using Unity.Jobs;

    public interface IJobParallelForTransform
    {
        void Execute(int index, TransformAccess transform);
    }

    /// <summary>Reads and writes the world position and rotation of one transform inside a job.</summary>
    public struct TransformAccess
    {
        private readonly Transform target;

        internal TransformAccess(Transform target)
        {
            this.target = target;
        }

        public Vector3 position
        {
            get => target.position;
            set => target.position = value;
        }

        public Quaternion rotation
        {
            get => target.rotation;
            set => target.rotation = value;
        }
    }

    /// <summary>A list of transforms for IJobParallelForTransform; copies of the struct share the list.</summary>
    public struct TransformAccessArray : IDisposable
    {
        private sealed class Store
        {
            public readonly List<Transform> transforms;

            public Store(int capacity)
            {
                transforms = new List<Transform>(Math.Max(0, capacity));
            }
        }

        private Store store;

        public TransformAccessArray(int capacity, int desiredJobCount = -1)
        {
            store = new Store(capacity);
        }

        public int length => Data.transforms.Count;

        public Transform this[int index]
        {
            get => Data.transforms[index];
            set => Data.transforms[index] = value;
        }

        public void Add(Transform transform)
        {
            Data.transforms.Add(transform);
        }

        /// <summary>Moves the last transform into index and shortens the array by one.</summary>
        public void RemoveAtSwapBack(int index)
        {
            List<Transform> transforms = Data.transforms;
            int last = transforms.Count - 1;
            transforms[index] = transforms[last];
            transforms.RemoveAt(last);
        }

        /// <summary>Lets go of the list in this copy.</summary>
        public void Dispose()
        {
            store = null;
        }

        private Store Data
        {
            get
            {
                if (store == null)
                    throw new ObjectDisposedException("TransformAccessArray", "The TransformAccessArray has been disposed or was never created.");
                return store;
            }
        }
    }

    public static class IJobParallelForTransformExtensions
    {
        /// <summary>
        /// Runs Execute(i, transform i) now, in order, on this thread, for every index whose transform is still
        /// alive; entries that are null or destroyed are skipped.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, TransformAccessArray transforms, JobHandle dependsOn = default)
            where T : struct, IJobParallelForTransform
        {
            dependsOn.Complete();
            int count = transforms.length;
            for (int i = 0; i < count; i++)
            {
                Transform transform = transforms[i];
                if (transform == null)
                    continue;
                jobData.Execute(i, new TransformAccess(transform));
            }
            return default;
        }
    }
}
