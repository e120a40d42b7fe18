/*
 * Once per late update, hands collection tasks to idle automatic collectors on the default island
 * by instantiating each collector's task prefab and giving it a free resource.
 */
using System.Linq;
using System.Runtime;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using GameWorld.Characters;
using CerealDevelopment.UnitFramework;
using UnityEngine;

namespace GameWorld.Characters
{
    public class AutoCollectItemsSystem : LifetimeMonoBehaviour, ILateUpdatable, IUnityComponent
    {
        protected override void OnEnable()
        {
            // Registered with the updator only while enabled, so disabling stops all assignment.
            Context.Updator.AddUpdatable(this);
        }

        protected override void OnDisable()
        {
            Context.Updator.RemoveUpdatable(this);
        }

        /// <summary>
        /// Each active collector without a task gets one, from its prefab, for the first resource
        /// of the island, or made by the island's generators, that is neither collected nor
        /// targeted.
        /// </summary>
        void ILateUpdatable.OnLateUpdate() {
            // Every late update searches the scene for all collectors.
            foreach (var collector in FindObjectsOfType<AutoCollectItems>()) {
                if (!collector.IsActive || collector.currentTask != null)
                    continue;
                var resource = defaultIsland.GetComponentsInChildren<ItemResourceAbility>()
                    .Concat(defaultIsland.GetAbilities<GameWorld.Islands.ItemsGeneratorAbility>().SelectMany(generator => generator.GeneratedResources))
                    .FirstOrDefault(r => !r.IsCollected && !r.MarkedAsTarget);
                // The first collector that finds no free resource ends the whole pass, so later
                // collectors also wait for the next frame.
                if (resource == null)
                    return;
                // The task is parented under the collector's task list; a non-null currentTask
                // then keeps this collector out of later passes.
                collector.currentTask = Instantiate(collector.taskPrefab, collector.taskList.transform);
                collector.currentTask.resource = resource;
            }
        }

        int ILateUpdatable.GetLateUpdateIndex() {
            return 0;
        }

        public GameWorld.Islands.Island defaultIsland;
    }
}
