/*
 * Runs a build tutorial for one target part: while the part is unbuilt, it slides in the tutorial
 * panel, blocks scene pointer input and keeps fading the panel. OnUpdate checks the part each
 * frame and, once it is constructed, stops the coroutine and releases input; Dispose does the same
 * if the coroutine is still held. It also tracks BuildIslandPartTask lifetimes: when a task
 * starts, it calls Inflow on each island inventory drop-off that is in the inventory, and when the
 * task ends it calls Outflow.
 */
namespace Gameplay.CoreLoop {
    using System;
    using System.Collections;
    using CerealDevelopment.LifetimeManagement;
    using CerealDevelopment.TimeManagement;
    using CerealDevelopment.UnitFramework;
    using DG.Tweening;
    using GameWorld.Characters;
    using GameWorld.Characters.Tasks;
    using GameWorld.Islands;
    using UI;
    using UnityEngine;

    public class BuildTutorialAbility : Ability<GameCycle>, IUpdatable, IUnityComponent, ILifetimePerceiver<BuildIslandPartTask> {
        public GameTutorialPanel gameTutorialPanel;

        private int shownCount;

        public int ShownCount {
            get { return this.shownCount; }
            private set { this.shownCount = value; }
        }

        public BuildPartAbility target;
        public InventoryAbility inventory;

        public RectTransform buildPanelFinger;

        private UnityList<CollectResourceClickHandler> resources;
        private Coroutine tutorialCoroutine;

        protected override void Initialize() {
            tutorial.focusIsland = this.target.Island;
            this.tutorialCoroutine = this.StartCoroutine(this.TutorialCoroutine());
            this.UList(out this.resources).MaintainWithDependents();
        }

        protected override void Dispose() {
            if(this.tutorialCoroutine != null) {
                this.StopCoroutine(this.tutorialCoroutine);
                Pointer.SceneBlock = false;
            }
        }

        private IEnumerator TutorialCoroutine() {
            var timer = 0f;
            // ShownCount starts at 0, so the panel appears when monologText has at least one entry
            // and the part is not yet constructed; otherwise the coroutine ends at once and input
            // is never blocked.
            if(gameTutorialPanel.monologText.Count > ShownCount && !this.target.IsConstructed) {
                var panelGroup = this.gameTutorialPanel.GetComponent<CanvasGroup>();
                Pointer.SceneBlock = true;
                var panelAnimation = this.gameTutorialPanel.GetComponent<PanelAnimation>();
                panelAnimation.Move(panelAnimation.ShowPosition, panelAnimation.ShowRotation);

                // The timer starts at 0 and only grows, so this loop keeps running until the
                // coroutine is stopped in OnUpdate or Dispose.
                while(timer >= 0) {
                    // Each pass starts a new DOFade tween whose first argument is the elapsed
                    // time, then yields once per fixed step.
                    panelGroup.DOFade(timer, panelGroup.alpha);
                    yield return new WaitForFixedUpdate();
                    timer += Time.deltaTime;
                }
            }
        }

        void ILifetimePerceiver<BuildIslandPartTask>.OnInitialized(BuildIslandPartTask initialized) {
            foreach(var item in this.target.Island.GetAbilities<IslandInventoryAbility>()) {
                if(item.State == IslandInventoryAbility.FullStatus.InInventory) {
                    item.GetDropOff().Inflow();
                }
            }
        }

        void ILifetimePerceiver<BuildIslandPartTask>.OnDisposed(BuildIslandPartTask disposed) {
            foreach(var item in this.target.Island.GetAbilities<IslandInventoryAbility>()) {
                if(item.State == IslandInventoryAbility.FullStatus.InInventory) {
                    item.GetDropOff().Outflow();
                }
            }
        }

        void IUpdatable.OnUpdate() {
            // Once the target part is built, the tutorial stops and releases scene input.
            if(this.tutorialCoroutine != null && this.target.IsConstructed) {
                this.StopCoroutine(this.tutorialCoroutine);
                // Clearing the field keeps Dispose from stopping the coroutine and releasing input
                // a second time.
                this.tutorialCoroutine = null;
                Pointer.SceneBlock = false;
            }
        }

        int IUpdatable.GetUpdateOrder() {
            // Update order is the position of this unit's BuildIslandPartTask within the target's
            // TasksListAbility.
            return this.target.GetAbility<TasksListAbility>().IndexOf(GetAbility<BuildIslandPartTask>());
        }
    }
}
