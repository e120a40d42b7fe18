using CerealDevelopment.LifetimeManagement;
using UnityEngine;
using UnityEngine.Rendering;

namespace UI
{
    public class PointerClickReceiver : LifetimeMonoBehaviour
    {
        /// <summary>
        /// Subscribers receive the receiver itself, so one handler can serve several targets.
        /// </summary>
        public event System.Action<PointerClickReceiver> Clicked;
        
        public Collider checkCollider;
    }
}
