/*
 * Scatters resources around an island's hex while the ability is active. Each frame PassiveUpdate
 * counts down a random delay and, below the cap, Generate creates a resource under the islands
 * host at a random point in a ring around the hex. One extra resource is generated when the
 * owner's lifetime is decommissioned. Each ItemResourceAbility perceived is followed so that
 * collecting it drops its position from the target list.
 */
using System;
using System.Collections.Generic;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using UnityEngine;

namespace GameWorld.Islands
{
    public partial class ItemsGeneratorAbility : Ability<Island>, IPassiveAbility, ILifetimePerceiver<ItemResourceAbility>
    {
        [SerializeField] private ItemResourceAbility resourcePrefab;
        /// <summary>
        /// Ring of spawn distances from the hex centre: x is excluded, y included.
        /// </summary>
        [SerializeField] private Vector2 randomGenerationRadius;
        /// <summary>
        /// Range in seconds from which the delay between generations is drawn.
        /// </summary>
        [SerializeField] private Vector2 randomGenerationDelay;
        [SerializeField] private int maxGeneratedResources;
        private List<ItemResourceAbility> generatedResources;

        /// <summary>
        /// The resources it made that are still in the world; they stand under the Islands host.
        /// </summary>
        public IReadOnlyList<ItemResourceAbility> GeneratedResources => generatedResources;
        private List<Vector3> targetPositions;
        private float generationTimer;
        private Camera camera;

        protected override void Initialize()
        {
            generatedResources = new List<ItemResourceAbility>(maxGeneratedResources);
            targetPositions = new List<Vector3>(maxGeneratedResources);
        }

        protected override void OnActivated()
        {
            Owner.Lifetime.Decommissioned += Generate;
            // The handle is kept so OnDeactivated stops this same coroutine.
            moveTargetsCoroutine = Owner.StartCoroutine(MoveTargetsCoroutine());
            generationTimer = UnityEngine.Random.Range(randomGenerationDelay.x, randomGenerationDelay.y);
            camera = Camera.main;
        }

        protected override void OnDeactivated()
        {
            Owner.Lifetime.Decommissioned -= Generate;
            Owner.StopCoroutine(moveTargetsCoroutine);
        }

        private Coroutine moveTargetsCoroutine;

        void IPassiveAbility.PassiveUpdate()
        {
            // At the cap the timer pauses rather than running down. With a delay of (2, 5), a draw
            // of 3.2 generates one resource about 3.2 seconds later, then draws again.
            if (generatedResources.Count < maxGeneratedResources)
            {
                if (generationTimer <= 0)
                {
                    Generate();
                    generationTimer = UnityEngine.Random.Range(randomGenerationDelay.x, randomGenerationDelay.y);
                }

                generationTimer -= Time.deltaTime;
            }
        }

        private void Generate()
        {
            ItemResourceAbility item = null;

            // Lengths are drawn in [x, y], but a distance of exactly x is rejected and a
            // recomputed distance may round past a bound, so the loop redraws until the item lies
            // in (x, y]. x must be below y for any draw to pass.
            do
            {
                // Each rejected item leaves the parent host again; only the accepted one stays and
                // is tracked.
                if (item != null)
                    Destroy(item.gameObject);
                item = Owner.ParentHost.Add(resourcePrefab);
                // A random yaw applied to forward, scaled by a random length, gives a horizontal
                // offset; yaw 90 with length 2 puts the item 2 units along +x from the hex.
                item.transform.position = Owner.Ground.Hex.Position + Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f) * Vector3.forward * UnityEngine.Random.Range(randomGenerationRadius.x, randomGenerationRadius.y);
            } while (Vector3.Distance(Owner.Ground.Hex.Position, item.transform.position) > randomGenerationRadius.y || 
                     Vector3.Distance(Owner.Ground.Hex.Position, item.transform.position) <= randomGenerationRadius.x);

            generatedResources.Add(item);
        }

        /// <summary>
        /// List.Remove compares Vector3 values exactly and drops only the first equal entry.
        /// </summary>
        private void OnCollected(ItemResourceAbility collected) => targetPositions.Remove(collected.Owner.transform.position);

        void ILifetimePerceiver<ItemResourceAbility>.OnInitialized(ItemResourceAbility initialized) => initialized.Collected += OnCollected;

        void ILifetimePerceiver<ItemResourceAbility>.OnDisposed(ItemResourceAbility disposed) => disposed.Collected -= OnCollected;
    }
}
