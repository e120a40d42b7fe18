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
        /// A name a handler uses to tell receivers apart, given in the scene.
        /// </summary>
        [field: SerializeField]
        public string Tag { get; set; }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            Clicked?.Invoke(this);
        }
    }
}
