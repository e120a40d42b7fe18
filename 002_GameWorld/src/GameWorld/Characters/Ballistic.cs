using System;
using CerealDevelopment.LifetimeManagement;
using UnityEngine;

namespace GameWorld.Characters
{
    /// <summary>
    /// Flight arc and time scale with distance, with the arc height kept between minBallisticUp and
    /// maxBallisticUp.
    /// </summary>
    public class Ballistic : LifetimeMonoBehaviour, IUnityObject
    {
        public Vector3 targetPosition;
        public Character targetCharacter;
        public Character sourceCharacter;
        public Vector3 startPosition;
        public float ballisticUpPerMeter;
        public float minBallisticUp;
        public float durationPerMeter;
        public float animationDuration;
        public float maxBallisticUp;

        /// <summary>
        /// Raised with this Ballistic so a handler can tell which projectile landed.
        /// </summary>
        public event Action<Ballistic> OnHit;

        internal void Hit() => OnHit?.Invoke(this);

        /// <summary>
        /// Landed: the projectile stands on its target position.
        /// </summary>
        public bool IsDone => transform.position == targetPosition;

        /// <summary>
        /// The flight lasts animationDuration plus durationPerMeter for each meter from start to
        /// target; the arc rises ballisticUpPerMeter per meter, kept between the min and max.
        /// </summary>
        public BallisticSystem.BallisticData Data
        {
            get
            {
                float distance = Vector3.Distance(startPosition, targetPosition);
                return new BallisticSystem.BallisticData
                {
                    targetPosition = targetPosition,
                    startPosition = startPosition,
                    animationDuration = animationDuration + distance * durationPerMeter,
                    maxBallisticUp = Mathf.Clamp(distance * ballisticUpPerMeter, minBallisticUp, maxBallisticUp)
                };
            }
        }
    }

}
