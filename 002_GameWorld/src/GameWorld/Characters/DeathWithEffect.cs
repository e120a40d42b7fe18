/*
 * A character ability holding a serialized list that pairs character groups with effect objects;
 * it defines no behavior itself.
 */
using System;
using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using UnityEngine;

namespace GameWorld.Characters
{
    public class DeathWithEffect : Ability<Character>
    {
        public List<EffectSetup> effectSetups;

        [Serializable]
        public class EffectSetup
        {
            public CharactersGroup group;
            public GameObject effect;
        }

    }

}
