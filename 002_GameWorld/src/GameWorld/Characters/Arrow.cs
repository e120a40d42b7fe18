/*
 * Range ammo whose object must also hold a Ballistic; Damage is set from outside.
 */
using CerealDevelopment.LifetimeManagement;
using UnityEngine;

namespace GameWorld.Characters
{
    [RequireComponent(typeof(Ballistic))]
    public class Arrow : LifetimeMonoBehaviour, IRangeAmmo
    {
        private Ballistic ballistic;

        public float Damage { get; set; }
    }

}
