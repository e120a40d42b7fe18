/*
 * A passive character ability with a stun time, a source and an inspector-set color, plus private
 * state fields.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using UnityEngine;

namespace GameWorld.Characters
{
    public class StunEffectAbility : Ability<Character>, IPassiveAbility
    {
        public float stunTime;
        /// <summary>
        /// Resolves to UnityEngine.Object, since System is not imported.
        /// </summary>
        public Object source;
        [SerializeField]
        private Color effectColor;
        private float startTime;
        private ColorEffectAbility colorEffect;
        private AnimatorAbility animator;
        private MeshRenderer meshRenderer;
        private int animationOffsetPropertyID;
        private bool disabledAnimator;
    }

}
