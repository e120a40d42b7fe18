using System;
using UnityEngine;

namespace CerealDevelopment.UnitFramework
{
    /// <summary>
    /// Reaches the abilities of the live units of type TUnit.
    /// </summary>
    public static class UnitComponent<TUnit> where TUnit : Unit<TUnit>
    {
        /// <summary>
        /// Calls action with the first TAbility found on a live unit; nothing happens without one.
        /// </summary>
        public static void First<TAbility>(Action<TAbility> action) where TAbility : class
        {
            foreach (var unit in UnityEngine.Object.FindObjectsOfType<TUnit>())
            {
                if (unit.TryGetAbility(out TAbility ability))
                {
                    action(ability);
                    return;
                }
            }
        }
    }
}
