using CerealDevelopment.UnitFramework;
using UnityEngine;

namespace GameWorld.Characters
{
    public class MoveAbility : Ability<Character>, IPassiveAbility
    {
        public float maxSpeed;
        public float speedModificator;
        public Transform targetTransform;
        public Vector3 targetPosition;

        /// <summary>
        /// Resolved on each access from the owner's object rather than cached.
        /// </summary>
        public Transform Transform => this.Owner.transform;

        public float slowdownDistance;
        public CharacterAnimationType runAnimation;
        private AnimatorAbility animatorAbility;
    }

}
