/*
 * Lists buildable island parts as views inside the owning UI panel. When a view is clicked, it
 * assigns a BuildIslandPartTask to characters, moves the view's tokens from their inventories into
 * its token slot, and then closes the panel. The views are destroyed when the panel is
 * deactivated.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using GameWorld.Characters.Tasks;
using GameWorld.Islands;
using GameWorld.Items;
using Packages.UIController;
using UnityEngine;

namespace UI
{
    public class BuildPanel : Ability<UIPanel>
    {
        public BuildTargetView buildViewPrefab;
        [SerializeField]
        private BuildIslandPartTask buildTaskPrefab;
        [SerializeField]
        private TeamInstanceAbility targetTeam;

        BuildIslandPartTask task;
        /// <summary>
        /// Holds the views created by AddView, so ClearViews can destroy them.
        /// </summary>
        System.Collections.Generic.List<BuildTargetView> views = new System.Collections.Generic.List<BuildTargetView>();
        protected override void Initialize()
        {
        }

        protected override void OnDeactivated()
        {
            ClearViews();
        }

        public void ClearViews() 
        {
            foreach (var view in views)
            {
                Destroy(view.gameObject);
            }
            views.Clear();
        }

        public void AddView(BuildPartAbility building) 
        {
            var view = Instantiate(buildViewPrefab, Owner.contents);
            views.Add(view);
            view.transform.localPosition = Vector3.zero;
            view.titleText.text = building.Owner.inputItem.title;
            // The slot's filter is a container holding inputItemCount of the part's input item.
            var filterItems = new ItemContainer();
            filterItems.Collect(building.Owner.inputItem, building.Owner.inputItemCount);
            view.tokenSlot.filter = filterItems;
            view.buildPart = building;
            view.Clicked += OnClick;
        }

        void OnClick(BuildTargetView obj) 
        {
            // After the first click the stored task is reused: it gets the clicked part, and its
            // owner is set to work on it. If that owner shelters on a different island, the
            // owner's current task is cleared instead and the panel stays open.
            if (task != null)
            {
                task.buildPart = obj.buildPart;
                if(task.Owner.shelterIsland != obj.buildPart.sourceIsland)
                {
                    task.Owner.currentTask = null;
                    return;
                }
                foreach (var token in obj.token.items)
                {
                    task.Owner.inventory.Move(token, obj.tokenSlot.items);
                }
                task.Owner.currentTask = task;
            }
            else
            {
                // On the first click, every team member with positive build speed gets its own
                // task instance and moves the tokens; task ends up holding the last instance
                // created.
                foreach (var character in targetTeam.units)
                {
                    if (character.values.buildSpeed.value <=  0) { continue; }
                    task = Instantiate(buildTaskPrefab, character.transform);
                    task.buildPart = obj.buildPart;
                    foreach (var token in obj.token.items)
                    {
                        character.inventory.Move(token, obj.tokenSlot.items);
                    }
                    character.currentTask = task;
                }
            }
            Close();
        }

        public void Close() 
        {
            Owner.Close();
        }
    }
}
