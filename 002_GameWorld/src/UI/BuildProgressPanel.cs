using System.Collections.Generic;
using CerealDevelopment.LifetimeManagement;
using GameWorld.Characters;
using UnityEngine;

namespace UI
{
    public class BuildProgressPanel 
        : LifetimeMonoBehaviour, ILifetimePerceiver<BuildAbility>
    {
        public BuildProgressView barPrefab;

        List<BuildAbility> abilities = new List<BuildAbility>();
        List<BuildProgressView> bars = new List<BuildProgressView>();


        void ILifetimePerceiver<BuildAbility>.OnInitialized(BuildAbility initialized)
        {
            initialized.BuildStarted += OnBuildStarted;
            initialized.BuildEnded += OnBuildEnded;
        }

        void ILifetimePerceiver<BuildAbility>.OnDisposed(BuildAbility disposed)
        {
            disposed.BuildStarted -= OnBuildStarted;
            disposed.BuildEnded -= OnBuildEnded;
        }


        /// <summary>
        /// Bars exist only for builders sheltered on the tutorial's focus island.
        /// </summary>
        void OnBuildStarted(BuildAbility obj)
        {
            if (obj.Owner.shelterIsland != Gameplay.tutorial.focusIsland) { return; }
            var bar = Instantiate(barPrefab, transform);
            bar.buildAbility = obj;
            bars.Add(bar);
        }

        void OnBuildEnded(BuildAbility obj)
        {
            // This uses the same filter as the start handler, so builds elsewhere never reach a
            // bar that was not created. The bar is found in bars by its ability.
            if (obj.Owner.shelterIsland != Gameplay.tutorial.focusIsland) { return; }
            var bar = bars.Find(view => view.buildAbility == obj);
            bars.Remove(bar);
            Destroy(bar.gameObject);
        }
    }
}
