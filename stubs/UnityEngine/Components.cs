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
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = value;
        }

        /// <summary>When false, Selectables under this group do not react (see UnityEngine.UI.Selectable.IsInteractable).</summary>
        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        public bool blocksRaycasts
        {
            get => m_BlocksRaycasts;
            set => m_BlocksRaycasts = value;
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }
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
        [SerializeField] private float m_Speed = 3.5f;

        public float speed
        {
            get => m_Speed;
            set => m_Speed = value;
        }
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
