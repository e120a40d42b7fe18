/*
 * Assigns each aggressive NPC a character to target by character group, and tracks which NPCs aim
 * at each character. Health and aggressive abilities arrive from static events into parallel
 * managed and native lists, each entry getting a group bitmask built from the order of the default
 * group list. Each update completes the previous parallel job, applies the targets it found
 * through SetAgressorTarget, and schedules a new search, so results lag one update. Every method
 * that changes the lists first completes the running job, because the job reads those lists
 * directly.
 */
using System;
using System.Collections.Generic;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Serialization;

namespace GameWorld.NPCs
{
    public class AgressiveSystem : LifetimeMonoBehaviour, ILifetimePerceiver<HealthAbility>, ILifetimePerceiver<IAgressiveAbility>, IUpdatable
    {
        /// <summary>
        /// Moves the NPC from its old target's aggressor list to the new one and sets needsTarget,
        /// so the job searches again only when the target is null. Completing the job first keeps
        /// the native lists stable; when reached from CompleteJob itself, isScheduled is already
        /// false, so that call returns at once.
        /// </summary>
        public void SetAgressorTarget(IAgressiveAbility agressive, Character target)
        {
            CompleteJob();

            if (agressive.NavigationTarget != null && aggressivePairs.TryGetValue(agressive.NavigationTarget.Index, out var previousAgressors))
            {
                previousAgressors.Remove(agressive);
            }

            if (target != null)
            {
                if (!aggressivePairs.ContainsKey(target.Index))
                {
                    aggressivePairs[target.Index] = new List<IAgressiveAbility>();
                }
                aggressivePairs[target.Index].Add(agressive);
            }

            agressive.NavigationTarget = target;

            // npcs and npcDatas share indexes, so the position found here is also the NPCData
            // slot.
            var npcIndex = npcs.IndexOf(agressive);
            if (npcIndex >= 0)
            {
                var data = npcDatas[npcIndex];
                data.needsTarget = target == null;
                npcDatas[npcIndex] = data;
            }
        }
        
        /// <summary>
        /// The order of this list fixes each group's bit in every mask; with a null or empty list
        /// every mask is zero and nothing is registered.
        /// </summary>
        [SerializeField] [FormerlySerializedAs("agressableGroups")]
        private List<CharactersGroup> defaultAgressableGroups;
        private NativeList<CharactersGroupID> charactersGroups;
        
        /// <summary>
        /// agressableCharacters and characterDatas are parallel: one index names the same character
        /// in both, and the job's target index points into them.
        /// </summary>
        private List<Character> agressableCharacters;
        private List<IAgressiveAbility> npcs;
        
        private NativeList<CharacterData> characterDatas;
        private NativeList<NPCData> npcDatas;
        
        /// <summary>
        /// Keyed by target character Index; each value lists the NPCs currently aimed at that
        /// character, so they can be released when it goes away.
        /// </summary>
        private Dictionary<int, List<IAgressiveAbility>> aggressivePairs;

        protected override void Construct()
        {
            if (defaultAgressableGroups == null)
            {
                defaultAgressableGroups = new List<CharactersGroup>();
            }

            charactersGroups = new NativeList<CharactersGroupID>(defaultAgressableGroups.Count, Allocator.Persistent);
            foreach (var group in defaultAgressableGroups)
            {
                charactersGroups.Add(new CharactersGroupID(group));
            }
            // 1000 is only a starting capacity; the lists grow as entries are added.
            npcDatas = new NativeList<NPCData>(1000, Allocator.Persistent);
            characterDatas = new NativeList<CharacterData>(1000, Allocator.Persistent);
            agressableCharacters = new List<Character>();
            npcs = new List<IAgressiveAbility>();
            aggressivePairs = new Dictionary<int, List<IAgressiveAbility>>();

            HealthAbility.added += OnHealthActivated;
            HealthAbility.removed += OnHealthDeactivated;
            HealthAbility.disposed += OnDisposed;

            IAgressiveAbility.added += OnAgressiveActivated;
            IAgressiveAbility.removed += OnAgressiveDeactivated;
            IAgressiveAbility.disposed += OnDisposed;
        }

        /// <summary>
        /// Scheduling here gives the first OnUpdate results to apply.
        /// </summary>
        protected override void Enable()
        {
            Context.Updator.AddUpdatable(this);
            ScheduleJob();
        }

        /// <summary>
        /// Completing here applies pending results and frees the job's temporary arrays before
        /// updates stop.
        /// </summary>
        protected override void Disable()
        {
            CompleteJob();
            Context.Updator.RemoveUpdatable(this);
        }

        /// <summary>
        /// Applies the last search and starts the next, so a target found now is assigned one
        /// update later.
        /// </summary>
        public void OnUpdate()
        {
            CompleteJob();
            ScheduleJob();
        }

        public int GetUpdateOrder()
        {
            return -100;
        }

        public int GetLifetimeOrder()
        {
            return 300;
        }

        private FindAgressiveJob job;
        private JobHandle jobHandle;
        private bool isScheduled;

        protected override void Destroy()
        {
            HealthAbility.added -= OnHealthActivated;
            HealthAbility.removed -= OnHealthDeactivated;
            HealthAbility.disposed -= OnDisposed;

            IAgressiveAbility.added -= OnAgressiveActivated;
            IAgressiveAbility.removed -= OnAgressiveDeactivated;
            IAgressiveAbility.disposed -= OnDisposed;
            
            // The job is completed before the persistent lists it reads are disposed.
            CompleteJob();
            
            if (characterDatas.IsCreated)
            {
                characterDatas.Dispose();
            }

            if (npcDatas.IsCreated)
            {
                npcDatas.Dispose();
            }

            if (charactersGroups.IsCreated)
            {
                charactersGroups.Dispose();
            }
        }

        #region Jobs

        /// <summary>
        /// For each NPC, writes the index of the first character in list order that exists, is not
        /// the NPC itself and is in a group the NPC attacks. It writes -1 when the NPC already has
        /// a target or nothing matches.
        /// </summary>
        [BurstCompile]
        private struct FindAgressiveJob : IJobParallelFor
        {
            [WriteOnly]
            public NativeArray<int> agressiveTargets;

            [ReadOnly]
            public NativeArray<NPCData> npcDatas;
            [ReadOnly]
            public NativeArray<CharacterData> characterDatas;
            [ReadOnly]
            public NativeArray<Vector3> positions;
            [ReadOnly]
            public NativeArray<bool> existingCharacters;

            public void Execute(int index)
            {
                var npcData = npcDatas[index];
                if (npcData.needsTarget)
                {
                    for (var i = 0; i < characterDatas.Length; i ++)
                    {
                        var characterData = characterDatas[i];
                        if (!existingCharacters[i])
                            continue;
                        if (characterData.characterIndex == npcData.characterIndex)
                            continue;
                        var unitGroupsMask = npcData.groupsMask;
                        var targetGroupsMask = characterData.groupsMask;
                                
                        // Character bits start at 0 and NPC bits at 10, so a shift of 10 lines
                        // them up. For example, an NPC attacking list slot 2 has bit 12 (4096), a
                        // character in slot 2 has 4, and 4 << 10 is 4096, so the AND is nonzero.
                        if (((unitGroupsMask & (targetGroupsMask << 10)) | (unitGroupsMask >> 10 & targetGroupsMask)) != 0)
                        {
                            agressiveTargets[index] = i;
                            return;
                        }
                    }
                }
                agressiveTargets[index] = -1;
            }
        }

        /// <summary>
        /// Wraps a group Index so groups can sit in a NativeList and be compared with a
        /// CharactersGroup or a raw index.
        /// </summary>
        private struct CharactersGroupID : IEquatable<CharactersGroupID>, IEquatable<int>, IEquatable<CharactersGroup>

        {
            public int index;

            public CharactersGroupID(CharactersGroup charactersGroup)
            {
                index = charactersGroup.Index;
            }

            public bool Equals(int other)
            {
                return index == other;
            }

            public bool Equals(CharactersGroupID other)
            {
                return index == other.index;
            }

            public bool Equals(CharactersGroup other)
            {
                return index == other.Index;
            }
        }

        /// <summary>
        /// characterIndex is the owner's Index, used to stop an NPC targeting itself; groupsMask
        /// sets one low bit per matching list slot.
        /// </summary>
        private struct CharacterData
        {
            public int characterIndex;
            public int groupsMask;
        }

        /// <summary>
        /// groupsMask uses bits from 10 upward for the groups this NPC attacks; needsTarget false
        /// makes the job skip the NPC.
        /// </summary>
        private struct NPCData
        {
            public bool needsTarget;
            public int characterIndex;
            public int groupsMask;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Registers a character once, and only if its group appears in defaultAgressableGroups; a
        /// group listed twice sets two bits.
        /// </summary>
        public void OnInitialized(HealthAbility initialized)
        {
            var targetCharacter = initialized.Owner;
            if (agressableCharacters.Contains(targetCharacter))
                return;

            CompleteJob();

            // bitmask
            var groupsMask = 0;
            for (var i = 0; i < charactersGroups.Length; i++)
            {
                if (charactersGroups[i].Equals(targetCharacter.Group))
                {
                    groupsMask |= 1 << i;
                }
            }

            if (groupsMask != 0)
            {
                agressableCharacters.Add(targetCharacter);
                characterDatas.Add(new CharacterData
                {
                    characterIndex = targetCharacter.Index,
                    groupsMask = groupsMask
                });
            }
        }

        private void OnHealthActivated(IAbilityBase obj)
        {
            if (obj is HealthAbility health)
            {
                OnInitialized(health);
            }
        }

        private void OnHealthDeactivated(IAbilityBase obj)
        {
            if (obj is HealthAbility health)
            {
                OnDisposed(health);
            }
        }

        public void OnDisposed(HealthAbility disposed)
        {
            CompleteJob();

            var character = disposed.Owner;
            // Both lists swap their last entry into the gap the same way, which keeps them
            // aligned.
            var characterIndex = agressableCharacters.IndexOf(character);
            if (characterIndex >= 0)
            {
                var lastIndex = agressableCharacters.Count - 1;
                agressableCharacters[characterIndex] = agressableCharacters[lastIndex];
                agressableCharacters.RemoveAt(lastIndex);
                characterDatas.RemoveAtSwapBack(characterIndex);
            }

            if (aggressivePairs.TryGetValue(character.Index, out var agressors))
            {
                // Walking backward is needed because SetAgressorTarget removes each NPC from this
                // same list.
                for (var i = agressors.Count - 1; i >= 0; i--)
                {
                    SetAgressorTarget(agressors[i], null);
                }
                aggressivePairs.Remove(character.Index);
            }
        }

        /// <summary>
        /// Sets bit i + 10 for each list slot whose group the NPC attacks; an NPC attacking none of
        /// the listed groups is not registered.
        /// </summary>
        public void OnInitialized(IAgressiveAbility initialized)
        {
            if (npcs.Contains(initialized))
                return;

            CompleteJob();

            // bitmask
            var groupsMask = 0;
            for (var i = 0; i < charactersGroups.Length; i++)
            {
                foreach (var group in initialized.agressableCharacters)
                {
                    if (charactersGroups[i].Equals(group))
                    {
                        groupsMask |= 1 << (i + 10);
                    }
                }
            }
             
            if (groupsMask != 0)
            {
                npcs.Add(initialized);
                npcDatas.Add(new NPCData
                {
                    needsTarget = initialized.NavigationTarget == null,
                    characterIndex = initialized.Owner.Index,
                    groupsMask = groupsMask
                });
            }
        }
        
        private void OnAgressiveDeactivated(IAbilityBase obj)
        {
            if (obj is IAgressiveAbility ag)
            {
                OnDisposed(ag);
            }
        }

        private void OnAgressiveActivated(IAbilityBase obj)
        {
            if (obj is IAgressiveAbility ag)
            {
                OnInitialized(ag);
            }
        }

        public void OnDisposed(IAgressiveAbility disposed)
        {
            CompleteJob();

            var npcIndex = npcs.IndexOf(disposed);
            if (npcIndex < 0)
                return;

            // Clearing the target first drops the NPC from its target's aggressor list before its
            // slot is swapped away.
            SetAgressorTarget(disposed, null);

            var lastIndex = npcs.Count - 1;
            npcs[npcIndex] = npcs[lastIndex];
            npcs.RemoveAt(lastIndex);
            npcDatas.RemoveAtSwapBack(npcIndex);
        }
        
        private void ScheduleJob()
        {
            // No new job starts while one is pending or when either list is empty; CompleteJob
            // then has nothing to apply.
            if (isScheduled)
                return;

            if (npcDatas.Length == 0)
                return;

            if (characterDatas.Length == 0)
                return;

            // These TempJob arrays, and agressiveTargets, are freed in CompleteJob.
            var positions = new NativeArray<Vector3>(characterDatas.Length, Allocator.TempJob);
            var existingCharacters = new NativeArray<bool>(characterDatas.Length, Allocator.TempJob);
            for (var i = 0; i < agressableCharacters.Count; i++)
            {
                var character = agressableCharacters[i];
                // Unity's overloaded null test is true for a destroyed character, so the job skips
                // it.
                existingCharacters[i] = character != null;
                if (existingCharacters[i])
                {
                    positions[i] = character.transform.position;
                }
            }

            job = new FindAgressiveJob
            {
                agressiveTargets = new NativeArray<int>(npcDatas.Length, Allocator.TempJob),
                npcDatas = npcDatas.AsArray(),
                characterDatas = characterDatas.AsArray(),
                positions = positions,
                existingCharacters = existingCharacters
            };
            jobHandle = job.Schedule(npcDatas.Length, 1);
            isScheduled = true;
        }

        private void CompleteJob()
        {
            if (!isScheduled)
                return;

            // Clearing the flag before applying results lets the SetAgressorTarget calls below
            // pass through their own CompleteJob without recursing.
            isScheduled = false;
            jobHandle.Complete();

            for (var i = 0; i < job.agressiveTargets.Length; i++)
            {
                var targetIndex = job.agressiveTargets[i];
                if (targetIndex < 0)
                    continue;
                // The indexes still match the snapshot because no list changed while the job ran.
                SetAgressorTarget(npcs[i], agressableCharacters[targetIndex]);
            }

            job.agressiveTargets.Dispose();
            job.positions.Dispose();
            job.existingCharacters.Dispose();
        }

        #endregion
    }
}
