using System;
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
        public Stats values;

        public Vector3 Position { get; set; }

        public Vector3 Velocity { get; set; }

        public Quaternion Rotation { get; set; }

        public float Radius { get; internal set; }

        public int Level { get; internal set; }

        public int SquadID { get; internal set; }

        /// <summary>
        /// Slot in CharacterSystem's buffers; -1 while the character has none.
        /// </summary>
        public int Index { get; set; } = -1;

        public CharactersGroup Group => group;

        /// <summary>
        /// The island this character stands on, found above it.
        /// </summary>
        public Islands.Island shelterIsland => GetComponentInParent<Islands.Island>();

        public TaskAbility currentTask { get; set; }

        public InventoryAbility inventory => GetAbility<InventoryAbility>();

        /// <summary>
        /// A character without a HealthAbility takes no damage.
        /// </summary>
        public void TakeDamage(float damage)
        {
            if (TryGetAbility(out HealthAbility health))
                health.TakeDamage(new Damage { value = damage });
        }

        /// <summary>
        /// Moves the character under parent, then gives it localScale.
        /// </summary>
        public void SetParent(Component parent, Vector3 localScale, bool worldPositionStays)
        {
            transform.SetParent(parent.transform, worldPositionStays);
            transform.localScale = localScale;
        }

        /// <summary>
        /// Instantiates this character's object and returns the clone's T.
        /// </summary>
        public T CreateClone<T>() where T : Component
        {
            return Instantiate(gameObject).GetComponent<T>();
        }

        /// <summary>
        /// Wraps the id in a struct so it cannot be mixed up with other plain ints.
        /// </summary>
        public struct CharacterID
        {
            public int value;
        }

        /// <summary>
        /// Stats set in the inspector.
        /// </summary>
        [Serializable]
        public struct Stats
        {
            public Stat buildSpeed;
        }

        [Serializable]
        public struct Stat
        {
            public float value;
        }
    }

}
