/*
 * Drives a grid of particle systems, one per cell, whose emission rate grows with the number of
 * active melee attacks in that cell. Melee abilities arrive through lifetime perception and static
 * events into add and remove queues, which OnUpdate applies only after the previous job completes.
 * One job places each active attacker in a cell, adds 1/cellOverpack to that cell and queues the
 * cell it left. OnUpdate subtracts those shares on the next update before copying rates to the
 * particle systems.
 */
using System.Collections.Generic;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using GameWorld.Characters;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

namespace GameWorld.NPCs
{
    public class CrowdParticlesSystem : LifetimeMonoBehaviour, IUpdatable, ILifetimePerceiver<MeleeAttackAbility>
    {
        public ParticleSystem particlePrefab;
        public CharacterSystem characterSystem;

        public ParticleSystem[] particles;

        /// <summary>
        /// Each attacker in a cell adds 1/cellOverpack to its rate; for example, cellOverpack 4
        /// gives 0.25 per attacker.
        /// </summary>
        public int cellOverpack;
        public int cellSize;

        public int gridStartX;
        public int gridStartZ;
        public int gridEndX;
        public int gridEndZ;

        private int gridWidth;
        private int gridHeight;

        private UnityInterfacedList<MeleeAttackAbility> meleeAttacks;
        private NativeList<int> attackIndexes;
        private NativeList<bool> attackStates;
        private Queue<MeleeAttackAbility> addQueue;
        private Queue<MeleeAttackAbility> removeQueue;
        /// <summary>
        /// Indexed x + z * gridWidth, unlike particles, which is indexed x * gridHeight + z.
        /// </summary>
        private NativeArray<float> emissionRate;
        /// <summary>
        /// Indexed by character index; each entry is the cell that character's attack counts in, or
        /// -1.
        /// </summary>
        private NativeList<int> concentrationPositions;
        /// <summary>
        /// Cells that lost an attacker; the job and removals fill it, and the main thread drains it
        /// to subtract shares.
        /// </summary>
        private NativeQueue<int> changedCells;

        [BurstCompile]
        struct DensityConcentrationJob : IJob
        {
            [ReadOnly]
            public NativeArray<bool> attackStates;
            [ReadOnly]
            public NativeArray<int> attackIndexes;
            [ReadOnly]
            public NativeArray<Vector3> characterPositions;
            [ReadOnly]
            public NativeArray<bool> existingCharacters;

            public NativeArray<int> concentrationPositions;
            public NativeArray<float> emissionRate;
            public NativeQueue<int> changedCells;

            public int cellOverpack;
            public float cellSize;
            public int gridStartX;
            public int gridStartZ;
            public int gridWidth;
            public int gridHeight;

            public void Execute()
            {
                ref var attackPositions = ref concentrationPositions;
                for (var j = 0; j < attackIndexes.Length; j++)
                {
                    var attackIndex = attackIndexes[j];
                    if(!attackStates[j])
                    {
                        // An attack that ended takes its share off its cell, as a move does.
                        if(attackPositions[attackIndex] != -1)
                        {
                            changedCells.Enqueue(attackPositions[attackIndex]);
                        }
                        attackPositions[attackIndex] = -1;
                    }
                    else if(existingCharacters[attackIndex])
                    {
                        var position = characterPositions[attackIndex];

                        // Cell coordinates are in cell units, rounded down, while gridStartX and
                        // gridStartZ are also in cells; for example x 25 with cellSize 10 and
                        // gridStartX 1 gives xIndex 1, and x -5 gives cell -1.
                        var xIndex = (int)Mathf.Floor(position.x / cellSize) - gridStartX;
                        var yIndex = (int)Mathf.Floor(position.z / cellSize) - gridStartZ;

                        var index = xIndex + yIndex * gridWidth;

                        // yIndex is bounded only through index. A position outside the grid logs
                        // and keeps any earlier cell, whose share stays in place.
                        if (xIndex < 0 || xIndex >= gridWidth || index >= emissionRate.Length || index < 0)
                        {
                            Debug.LogError(
                                $"Position: {position}, xIndex: {xIndex}, yIndex: {yIndex}, gridX: {gridStartX}, gridY: {gridStartZ}, gridWidth: {gridWidth}, gridHeight: {gridHeight}, index: {index}, length:{attackPositions.Length}");
                            continue;
                        }
                        // A character seen active for the first time adds a share to its cell; a
                        // move adds to the new cell now and leaves the old cell's decrement to
                        // OnUpdate.
                        if(attackPositions[attackIndex] == -1)
                        {
                            attackPositions[attackIndex] = index;
                            emissionRate[index] += 1/(float)cellOverpack;
                        }
                        else if(attackPositions[attackIndex] != index)
                        {
                            emissionRate[index] += 1/(float)cellOverpack;
                            changedCells.Enqueue(attackPositions[attackIndex]);
                            attackPositions[attackIndex] = index;
                        }
                    }
                }
            }
        }

        protected override void Initialize()
        {
            // Grid bounds are in cells, as the job and the particle positions below use them, so
            // the extent is the cell count; for example start 1 and end 4 gives 3 cells.
            gridWidth = gridEndX - gridStartX;
            gridHeight = gridEndZ - gridStartZ;
            meleeAttacks = new UnityInterfacedList<MeleeAttackAbility>();
            attackIndexes = new NativeList<int>(32, Allocator.Persistent);
            attackStates = new NativeList<bool>(32, Allocator.Persistent);
            emissionRate = new NativeArray<float>(gridWidth * gridHeight, Allocator.Persistent);
            concentrationPositions = new NativeList<int>(32, Allocator.Persistent);
            changedCells = new NativeQueue<int>(Allocator.Persistent);
            particles = new ParticleSystem[gridWidth * gridHeight];
            // Particle systems sit at each cell's corner in world units; for example, gridStartX 1
            // and cellSize 10 put column 0 at x 10 and column 1 at x 20.
            var position = new Vector3(gridStartX * cellSize, 0, gridStartZ * cellSize);
            for (int i = 0; i < gridWidth; i++)
            {
                for (int j = 0; j < gridHeight; j++)
                {
                    // Columns are laid out x-major, so cell (i, j) lives at i * gridHeight + j.
                    particles[i * gridHeight + j] = Instantiate(particlePrefab, position, Quaternion.identity, transform);
                    position.z += cellSize;
                }
                position.z = gridStartZ * cellSize;
                position.x += cellSize;
            }
            addQueue = new Queue<MeleeAttackAbility>();
            removeQueue = new Queue<MeleeAttackAbility>();

            MeleeAttackAbility.added += OnInitialized;
            MeleeAttackAbility.disposed += OnDisposed;
        }

        private DensityConcentrationJob job;
        private JobHandle jobHandle;

        protected override void Dispose()
        {
            // The job is completed before the containers it writes are disposed.
            jobHandle.Complete();
            MeleeAttackAbility.added -= OnInitialized;
            MeleeAttackAbility.disposed -= OnDisposed;
            if (meleeAttacks.IsCreated) meleeAttacks.Dispose();
            if (attackIndexes.IsCreated) attackIndexes.Dispose();
            if (attackStates.IsCreated) attackStates.Dispose();
            if (emissionRate.IsCreated) emissionRate.Dispose();
            if (concentrationPositions.IsCreated) concentrationPositions.Dispose();
            if (changedCells.IsCreated) changedCells.Dispose();
        }
        protected override void Enable()
        {
            Context.Updator.AddUpdatable(this);
        }

        protected override void Disable()
        {
            jobHandle.Complete();
            Context.Updator.RemoveUpdatable(this);
        }

        public void OnUpdate()
        {
            if(particles == null || particlePrefab == null)
            {
                return;
            }
            // Completing first makes it safe to read emissionRate and drain changedCells, which
            // the job wrote.
            jobHandle.Complete();
            // An attack that left a cell lowers it by the share it added there.
            while (changedCells.TryDequeue(out var cell))
            {
                emissionRate[cell] -= 1 / (float)cellOverpack;
            }
            for (int i = 0; i < gridWidth; i++)
            {
                for (int j = 0; j < gridHeight; j++)
                {
                    particles[i * gridHeight + j].transform.localScale = particlePrefab.transform.localScale;
                    var emission = particles[i * gridHeight + j].emission;
                    // Converts between the two layouts; for example, with gridWidth 3 and
                    // gridHeight 2, cell (1, 1) is particles[3] and emissionRate[4].
                    emission.rateOverTime = emissionRate[i + j * gridWidth];
                }
            }
            // Perception and the static events both queue each attack, so it is taken in once.
            while (addQueue.Count > 0)
            {
                var added = addQueue.Dequeue();
                if (meleeAttacks.UnderlyingList.Contains(added))
                    continue;
                meleeAttacks.Add(added);
                // New entries start at index -1 and inactive until the refresh loop below fills
                // them.
                attackIndexes.Add(-1);
                attackStates.Add(false);
            }
            while (removeQueue.Count > 0)
            {
                var index = meleeAttacks.UnderlyingList.IndexOf(removeQueue.Dequeue());
                if (index < 0)
                    continue;
                // A removed attacker takes its share off its cell too.
                var slot = attackIndexes[index];
                if (slot >= 0 && slot < concentrationPositions.Length && concentrationPositions[slot] != -1)
                {
                    changedCells.Enqueue(concentrationPositions[slot]);
                    concentrationPositions[slot] = -1;
                }
                // Swap-back removal in all three lists keeps them aligned by index.
                meleeAttacks[index] = meleeAttacks[meleeAttacks.Count - 1];
                meleeAttacks.RemoveAt(meleeAttacks.Count - 1);
                attackIndexes.RemoveAtSwapBack(index);
                attackStates.RemoveAtSwapBack(index);
            }
            for (var i = 0; i < meleeAttacks.Count; i++)
            {
                // Refreshed each update so the job sees each owner's current index and whether its
                // attack is in any state other than None.
                attackIndexes[i] = meleeAttacks[i].Owner.Index;
                attackStates[i] = meleeAttacks[i].state != MeleeAttackAbility.AbilityState.None;
            }
            // Before CharacterSystem's first update there is no snapshot to read.
            var positions = characterSystem.Positions;
            if (!positions.IsCreated)
            {
                return;
            }
            // Cells are kept per character slot, -1 while the slot's attack is in none.
            while (concentrationPositions.Length < positions.Length)
            {
                concentrationPositions.Add(-1);
            }
            job = new DensityConcentrationJob
            {
                attackStates = attackStates.AsArray(),
                attackIndexes = attackIndexes.AsArray(),
                characterPositions = positions,
                existingCharacters = characterSystem.ExistingCharacters,
                concentrationPositions = concentrationPositions.AsArray(),
                emissionRate = emissionRate,
                changedCells = changedCells,
                cellOverpack = cellOverpack,
                cellSize = cellSize,
                gridStartX = gridStartX,
                gridStartZ = gridStartZ,
                gridWidth = gridWidth,
                gridHeight = gridHeight
            };
            // The job runs until the next OnUpdate, Disable or Dispose completes it.
            jobHandle = job.Schedule();
        }

        public void OnInitialized(MeleeAttackAbility initialized)
        {
            // Only queues; the attack is added in OnUpdate once the job is complete.
            addQueue.Enqueue(initialized);
        }

        public int GetUpdateOrder()
        {
            return -100;
        }
        public void OnDisposed(MeleeAttackAbility disposed)
        {
            // Only queues; removal and the cell decrement wait for OnUpdate.
            removeQueue.Enqueue(disposed);
        }

        public int GetLifetimeOrder()
        {
            return 300;
        }
    }
}
