/*
 * Range ammo that needs a Ballistic, with a settable Damage, a range and an explosion prefab.
 */
using CerealDevelopment.LifetimeManagement;
using UnityEngine;

namespace GameWorld.Characters
{
    [RequireComponent(typeof(Ballistic))]
    public class Bomb : LifetimeMonoBehaviour, IRangeAmmo
    {
        public float range;
        public GameObject explosionPrefab;
        private Ballistic ballistic;

        public float Damage { get; set; }
    }

}
