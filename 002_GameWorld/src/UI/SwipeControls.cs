/*
 * Exposes the pointer's drag delta for the current frame and clears it in late update, so frames
 * without a drag read zero.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
    public class SwipeControls : LifetimeMonoBehaviour, IDragHandler, ILateUpdatable
    {
        [System.NonSerialized]
        public Vector2 drag;

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            drag = eventData.delta;
        }

        void ILateUpdatable.OnLateUpdate()
        {
            drag = Vector2.zero;
        }
    }
}
