/*
 * Keeps one asset per IResourcesSingleton type, loaded from Resources by the type's name before
 * the first scene loads, and returns it by type. The static constructor creates the dictionary;
 * InitializeOnLoad clears it, scans the types of every loaded assembly for ones assignable to the
 * interface, and loads an asset for each, logging only a warning when none is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Packages.Tools {
    public static class ResourcesSingletonsManager {
        private static Dictionary<Type, IResourcesSingleton> instances;

        public static T GetInstance<T>() where T : UnityEngine.Object, IResourcesSingleton {
            // Throws KeyNotFoundException when no asset was stored under T at load time.
            return instances[typeof(T)] as T;
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void InitializeOnLoad() {
            instances.Clear(); 
            // Finds all the types that implement IResourcesSingleton and loads their instances from Resources
            Type interfaceType = typeof(IResourcesSingleton);
            List<Type> types =
                AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(s => s.GetTypes())
                    .Where(p => interfaceType.IsAssignableFrom(p))
                    .ToList();

            foreach(Type type in types) {
                var instance = Resources.Load(type.Name);
                if(instance != null) {
                    // Keyed by the loaded asset's runtime type, so Add throws if two names load
                    // assets of the same type.
                    instances.Add(instance.GetType(), (IResourcesSingleton)instance);
                } else {
                    Debug.LogWarning("[ResourcesSingletonManager] Could not find instance of " + type.Name);
                }
            }
        }

        static ResourcesSingletonsManager() {
            instances = new Dictionary<Type, IResourcesSingleton>();
        }
    }
}
