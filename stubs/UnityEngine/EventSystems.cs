// Stand-in for UnityEngine.EventSystems: the handler interfaces, event data, the EventSystem and
// ExecuteEvents, through which a host delivers a pointer event to a GameObject as the engine's
// input module would.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) => this.eventSystem = eventSystem;

        /// <summary>The system that raised the event.</summary>
        internal EventSystem eventSystem { get; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>Pointer movement since the last event, in pixels.</summary>
        public Vector2 delta { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        /// <summary>The last EventSystem enabled, until it is disabled.</summary>
        public static EventSystem current { get; set; }

        private void OnEnable() => current = this;

        private void OnDisable()
        {
            if (current == this)
                current = null;
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } =
            (handler, eventData) => handler.OnPointerClick(ValidateEventData<PointerEventData>(eventData));

        public static EventFunction<IDragHandler> dragHandler { get; } =
            (handler, eventData) => handler.OnDrag(ValidateEventData<PointerEventData>(eventData));

        private static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (!(data is T typed))
                throw new ArgumentException($"Invalid type: {data?.GetType()} passed to event expecting {typeof(T)}");
            return typed;
        }

        /// <summary>
        /// Calls functor on every component of target that implements T and, if it is a Behaviour, is
        /// active and enabled; true if there was any. An exception in a handler is logged and the
        /// others still run.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null)
                return false;
            var handlers = new List<T>();
            foreach (var component in target.GetComponents<Component>())
                if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                    handlers.Add(handler);
            foreach (var handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }
    }
}
