using CerealDevelopment.LifetimeManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace UI
{
    public class PointerClickReceiver : LifetimeMonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Subscribers receive the receiver itself, so one handler can serve several targets.
        /// </summary>
        public event System.Action<PointerClickReceiver> Clicked;
        
        public Collider checkCollider;

        /// <summary>
        /// Any value a handler uses to tell receivers apart.
        /// </summary>
        public object Tag { get; set; }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            Clicked?.Invoke(this);
        }
    }
}
