/*
 * Stores a character's level and notifies listeners through Changed whenever the level is set.
 */
using System;
using CerealDevelopment.UnitFramework;
using UnityEngine;

namespace GameWorld.Characters
{
    public class LevelAbility : Ability<Character>
    {
        public event Action<LevelAbility> Changed;

        private int level;

        public int Level
        {
            get { return this.level; }
            set
            {
                this.level = value;
                // This fires on every assignment, even when the new value equals the old one.
                this.Changed?.Invoke(this);
            }
        }
    }
}
