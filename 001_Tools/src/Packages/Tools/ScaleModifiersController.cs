/*
 * Combines any number of per-owner scale factors into the transform's local scale, multiplying
 * them component-wise onto the scale captured at Start. Each owner object keys one factor; setting
 * or removing one recomputes the result, but before Start nothing is applied and Start does the
 * first recomputation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Packages.Tools {
    public class ScaleModifiersController : MonoBehaviour {
        public Dictionary<Object, Vector3> modifiers = new Dictionary<Object, Vector3>();

        public Vector3 InitialScale {
            get;
            private set;
        }

        public void SetModifier(Object modifier, float value) {
            SetModifier(modifier, new Vector3(value, value, value));
        }

        public void SetModifier(Object modifier, Vector3 value) {

            if(modifiers.ContainsKey(modifier)) {
                modifiers[modifier] = value;
            } else {
                modifiers.Add(modifier, value);
            }
            UpdateValue();
        }

        public void RemoveModifier(Object modifier) {
            if(modifiers.ContainsKey(modifier)) {
                modifiers.Remove(modifier);
                UpdateValue();
            }
        }

        private void UpdateValue() {
            if(cachedTransform == null) {
                return;
            }
            Vector3 newScale = InitialScale;
            foreach(var modifier in modifiers) {
                Vector3 vec = modifier.Value;

                // Example: initial scale (2,2,2) with modifiers (0.5,1,1) and (1,3,1) gives
                // (1,6,2); the order of modifiers does not change the result.
                newScale.Scale(vec);
            }
            cachedTransform.localScale = newScale;
        }

        void Start() {
            cachedTransform = transform;
            InitialScale = transform.localScale;
            UpdateValue();
        }

        private Transform cachedTransform;
    }
}
