/*
 * Holds a character's level and raises Changed on every assignment, even when the new value equals
 * the old one.
 */
#region

using System;
using System.Runtime;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using UnityEngine;

#endregion

namespace GameWorld.Characters
{
    public class CharacterLevelAbility : Ability<Character>
    {
        public event Action<CharacterLevelAbility> Changed;

        private int level;

        public int Level
        {
            get { return this.level; }

            set
            {
                // Subscribers read the new value from the ability passed to them.
                this.level = value;
                this.Changed?.Invoke(this);
            }
        }
    }
}
