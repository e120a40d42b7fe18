// Stand-in for smaller engine components (Canvas, CanvasGroup, Collider, BoxCollider,
// ParticleSystem, UnityEngine.AI's NavMeshAgent) and UnityEngine.Serialization's
// FormerlySerializedAs: they keep the values set on them; nothing is simulated or drawn.
using System;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        [field: SerializeField]
        public float alpha { get; set; } = 1f;

        /// <summary>When false, Selectables under this group do not react (see UnityEngine.UI.Selectable.IsInteractable).</summary>
        [field: SerializeField]
        public bool interactable { get; set; } = true;

        [field: SerializeField]
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField]
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private float m_RateOverTime = 10f;
        private bool playing;

        /// <summary>Set by Play and cleared by Stop; the stand-in emits nothing and does not play on awake.</summary>
        public bool isPlaying => playing;

        public EmissionModule emission => new EmissionModule(this);

        public void Play() => playing = true;

        public void Stop() => playing = false;

        /// <summary>A view of the system's emission settings: writes go to the system, as in the engine.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) => this.system = system;

            public MinMaxCurve rateOverTime
            {
                get => new MinMaxCurve(system.m_RateOverTime);
                set => system.m_RateOverTime = value.constant;
            }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) => this.constant = constant;

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        [field: SerializeField]
        public float speed { get; set; } = 3.5f;
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>Names a field's earlier name, so data saved under it still loads.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) => this.oldName = oldName;

        public string oldName { get; }
    }
}
