/*
 * Sets one Animator parameter on the owner character each time the ability is activated, using the
 * name and the value field that matches the chosen type.
 */
using System.Runtime;
using UnityEngine;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;

namespace GameWorld.Characters
{
    public class AnimatorParameterSetupAbility : Ability<Character>
    {
        public enum ParameterType
        {
            Bool,

            Int,

            Float
        }

        protected override void OnActivated()
        {
            // The first Animator in the owner's children, inactive ones included, receives the
            // value; it is looked up again on every activation.
            Animator animator = Owner.GetComponentInChildren<Animator>(true);
            switch (type)
            {
                case ParameterType.Bool:
                    animator.SetBool(parameterName, boolValue);
                    break;
                case ParameterType.Int:
                    animator.SetInteger(parameterName, intValue);
                    break;
                case ParameterType.Float:
                    animator.SetFloat(parameterName, floatValue);
                    break;
            }
        }

        public string parameterName;

        public ParameterType type;

        public bool boolValue;

        public int intValue;

        public float floatValue;
    }
}
