/*
 * Gives each derived class static Get helpers that forward to the GetDynamicComponent lookup for
 * T, from a GameObject or a Component.
 */
using UnityEngine;

namespace Packages.Tools {
    public abstract class DynamicComponent<T> : MonoBehaviour where T : MonoBehaviour {
        public static T Get(GameObject component) {
            return GameObjectTools.GetDynamicComponent<T>(component);
        }

        public static T Get(Component component) {
            return component.GetDynamicComponent<T>();
        }
    }
}
