using System.Runtime;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using GameWorld.Characters;
using CerealDevelopment.UnitFramework;
using UnityEngine;

namespace GameWorld.Characters
{
    /// <summary>
    /// Receives late updates through ILateUpdatable rather than Unity's own LateUpdate.
    /// </summary>
    public class AutoCollectItemsSystem : LifetimeMonoBehaviour, ILateUpdatable, IUnityComponent
    {
        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        void ILateUpdatable.OnLateUpdate() {
        }

        /// <summary>
        /// Index 0 is the order slot this system reports for the late update pass.
        /// </summary>
        int ILateUpdatable.GetLateUpdateIndex() {
            return 0;
        }

        /// <summary>
        /// Island set in the inspector.
        /// </summary>
        public GameWorld.Islands.Island defaultIsland;
    }
}
