using CerealDevelopment.UnitFramework;
using UnityEngine;

namespace GameWorld.Characters
{
    /// <summary>
    /// A Unit in the squad battle; Level and SquadID can only be set from inside this assembly.
    /// </summary>
    public class Character : Unit<Character>, IUnityObject
    {
        public CharacterID ID;
        [SerializeField]
        private CharactersGroup group;

        public Vector3 Position { get; set; }

        public Vector3 Velocity { get; set; }

        public Quaternion Rotation { get; set; }

        public float Radius { get; internal set; }

        public int Level { get; internal set; }

        public int SquadID { get; internal set; }

        /// <summary>
        /// Wraps the id in a struct so it cannot be mixed up with other plain ints.
        /// </summary>
        public struct CharacterID
        {
            public int value;
        }
    }

}
