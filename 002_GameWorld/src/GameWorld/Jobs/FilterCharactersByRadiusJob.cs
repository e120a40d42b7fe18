/*
 * Collects the indexes of characters in one group that exist and lie strictly within a radius of a
 * point. The constructor captures the query and the position, existence and group arrays of
 * CharacterSystem.Instance. The caller must supply a created affectedCharacters list before the
 * job runs. Execute applies the same test twice: first it counts matches to size the list, then it
 * writes the indexes in ascending order.
 */
using GameWorld.Characters;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

namespace GameWorld.Jobs
{
    [BurstCompile]
    public struct FilterCharactersByRadiusJob : IJob
    {
        [ReadOnly]
        private NativeArray<Vector3> positions;
        [ReadOnly] 
        private NativeArray<bool> existing;
        [ReadOnly]
        private NativeArray<int> groups;
        
        public int group;
        public Vector3 position;
        public float radius;
        public NativeList<int> affectedCharacters;

        public FilterCharactersByRadiusJob(CharactersGroup group, Vector3 position, float radius) : this()
        {
            // Groups are matched by CharactersGroup.Index, so groups[i] must hold group indexes.
            this.group = group.Index;
            this.position = position;
            this.radius = radius;
            positions = CharacterSystem.Instance.Positions;
            existing = CharacterSystem.Instance.ExistingCharacters;
            groups = CharacterSystem.Instance.Groups;
        }
        
        public void Execute()
        {
            var count = 0;
            for (int i = 0; i < positions.Length; i++)
            {
                // Comparing squared lengths avoids a square root; a character exactly at the
                // radius is left out.
                if ((positions[i] - position).sqrMagnitude < radius * radius && existing[i] && groups[i] == group)
                    count++;
            }
            affectedCharacters.Resize(count, NativeArrayOptions.ClearMemory);
            
            count = 0;
            for (int i = 0; i < positions.Length; i++)
            {
                if ((positions[i] - position).sqrMagnitude < radius * radius && existing[i] && groups[i] == group)
                {
                    affectedCharacters[count] = i;
                    count++;
                }

            }
        }
    }
}
