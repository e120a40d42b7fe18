/*
 * Starts a colonist build job when this object is clicked, or empties island inventory drop-offs
 * when the receiver carries the inventory tag. Initialize subscribes to the sibling
 * PointerClickReceiver and Dispose unsubscribes, so Initialize must run first. The target is not
 * serialized, so code must assign it before any click.
 */
namespace Gameplay.CoreLoop {
    using CerealDevelopment.LifetimeManagement;
    using GameWorld.Characters;
    using GameWorld.Characters.Tasks;
    using GameWorld.Islands;
    using UI;
    using UnityEngine;

    [RequireComponent(typeof(PointerClickReceiver))]
    public class BuildClickHandler : LifetimeMonoBehaviour {
        [System.NonSerialized]
        public BuildPartAbility target;
        private PointerClickReceiver receiver;

        protected override void Initialize() {
            this.receiver = this.GetComponent<PointerClickReceiver>();
            this.receiver.Clicked += this.OnClicked;
        }

        protected override void Dispose() {
            this.receiver.Clicked -= this.OnClicked;
        }

        private void OnClicked(PointerClickReceiver obj) {
            if(this.receiver.Tag == PlayerIds.inventoryTag) {
                foreach(var item in this.target.Island.GetAbilities<IslandInventoryAbility>()) {
                    if(item.State == IslandInventoryAbility.FullStatus.InInventory) {
                        item.GetDropOff().Outflow();
                    }
                }

                return;
            }

            var ai = ColonistsProvider.Get();
            // The task handle goes into the target part's Lifetime, and Completed then reports
            // back to OnComplete.
            target.Lifetime.Add(ai.AddTask(out BuildIslandPartTask task));
            task.buildPart = this.target;
            task.Completed += this.OnComplete;
            ai.Target = this.target.transform.position;
        }

        private void OnComplete(TaskAbility obj) {
            if(!ColonistsProvider.TryGet(out var ai)) {
                return;
            }

            // A finished build sends the colonist back to the part's position; any other outcome,
            // including a task of another type, calls MarkUnlocked on the part's Buildable.
            if(obj is BuildIslandPartTask build && build.status == BuildIslandPartTask.Status.Done) {
                ai.Target = this.target.transform.position;
            } else {
                this.target.Buildable.MarkUnlocked();
            }
        }
    }
}
