/*
 * Returns the object's T component, or adds one when it has none; the extension form does the same
 * for the game object of any component.
 */
using UnityEngine;

namespace Packages.Tools {
    public static class GameObjectTools {
        /// <summary>
        /// The object's T, added when it has none.
        /// </summary>
        public static T GetDynamicComponent<T>(GameObject gameObject) where T : MonoBehaviour {
            var component = gameObject.GetComponent<T>();
            // Compared with Unity's overloaded null check, so a destroyed component counts as
            // missing.
            return component != null ? component : gameObject.AddComponent<T>();
        }

        public static T GetDynamicComponent<T>(this Component component) where T : MonoBehaviour {
            return GetDynamicComponent<T>(component.gameObject);
        }
    }
}
