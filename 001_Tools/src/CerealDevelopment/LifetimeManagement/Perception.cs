using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace CerealDevelopment.LifetimeManagement
{
    /// <summary>
    /// Global perception: every live lifetime object is announced to every live perceiver of a T it
    /// is, after its Initialize, and its disposal before its Dispose; a perceiver that starts later
    /// is told of the objects already alive. Each pair is told once.
    /// </summary>
    internal static class Perception
    {
        private sealed class Perceiver
        {
            public object target;
            public LifetimeMonoBehaviour owner;
            public Type[] perceived;
        }

        private static readonly List<LifetimeMonoBehaviour> live = new List<LifetimeMonoBehaviour>();
        private static readonly List<Perceiver> perceivers = new List<Perceiver>();
        private static readonly HashSet<(object, LifetimeMonoBehaviour, Type)> told = new HashSet<(object, LifetimeMonoBehaviour, Type)>();

        public static void Announce(LifetimeMonoBehaviour initialized)
        {
            live.Add(initialized);
            AddPerceiver(initialized, initialized);
            foreach (var perceiver in perceivers.ToArray())
                Tell(perceiver, initialized, "OnInitialized");
        }

        /// <summary>
        /// Adds a perceiver that lives as long as its owner, and tells it of every live object.
        /// </summary>
        public static void AddPerceiver(object target, LifetimeMonoBehaviour owner)
        {
            var perceived = target.GetType().GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ILifetimePerceiver<>))
                .Select(i => i.GetGenericArguments()[0])
                .ToArray();
            if (perceived.Length == 0)
                return;
            var perceiver = new Perceiver { target = target, owner = owner, perceived = perceived };
            perceivers.Add(perceiver);
            foreach (var obj in live.ToArray())
                Tell(perceiver, obj, "OnInitialized");
        }

        public static void Withdraw(LifetimeMonoBehaviour disposed)
        {
            live.Remove(disposed);
            foreach (var gone in perceivers.Where(p => p.owner == (object)disposed).ToArray())
            {
                perceivers.Remove(gone);
                told.RemoveWhere(pair => pair.Item1 == gone.target);
            }
            foreach (var perceiver in perceivers.ToArray())
                Tell(perceiver, disposed, "OnDisposed");
        }

        private static void Tell(Perceiver perceiver, LifetimeMonoBehaviour obj, string method)
        {
            if (perceiver.target == (object)obj || !perceivers.Contains(perceiver))
                return;
            foreach (var type in perceiver.perceived)
            {
                if (!type.IsInstanceOfType(obj))
                    continue;
                var pair = (perceiver.target, obj, type);
                if (method == "OnInitialized" ? !told.Add(pair) : !told.Remove(pair))
                    continue;
                try
                {
                    typeof(ILifetimePerceiver<>).MakeGenericType(type).GetMethod(method).Invoke(perceiver.target, new object[] { obj });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }
}
