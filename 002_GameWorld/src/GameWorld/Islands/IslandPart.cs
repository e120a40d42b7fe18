/*
 * Links the hex parts of an island into a two-way neighbour graph and keeps pathfinding bridges in
 * step with it. While this part's characters group and a neighbour's group are both active, the
 * part's bridge graph updates go into the A* scene graphs of the island group reached through the
 * neighbour's group. They are taken out again when either side deactivates. Initialize follows
 * this part's group and, through the neighbour list's Added, Removed and Cleared events, each
 * neighbour's group. AddNeighbour touches both parts' lists, so both parts must be initialized
 * first.
 */
using System;
using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using GameWorld.Items;
using Pathfinding;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace GameWorld.Islands
{
    public class IslandPart : Unit<IslandPart>
    {
        public enum Side
        {
            ForwardRight,
            Right,
            BackwardRight,
            BakwardLeft,
            Left,
            ForwardLeft
        }

        /// <summary>
        /// Raised by the Group setter only when a different group is assigned.
        /// </summary>
        public event Action<IslandPart> GroupChanged;

        /// <summary>
        /// Called when a unit lands on this part.
        /// </summary>
        public Action idle;

        /// <summary>
        /// The item building this part takes, and how many of it.
        /// </summary>
        public ItemObject inputItem;
        public int inputItemCount;

        /// <summary>
        /// Graph updates this part contributes; each enable or disable applies to the whole list,
        /// whichever neighbour triggered it.
        /// </summary>
        [SerializeField] private List<GraphUpdateScene> bridges;
        [SerializeField] private CharactersGroup group;
        /// <summary>
        /// Kept two-way: AddNeighbour and RemoveNeighbours update both parts' lists. Created in
        /// Initialize, so it is null before then.
        /// </summary>
        private UnityList<IslandPart> neighbours;
        /// <summary>
        /// Kept so Dispose can unsubscribe the same delegates from the neighbour list.
        /// </summary>
        private Action<IslandPart> onNeighbourAdded, onNeighbourRemoved;
        private Action<List<IslandPart>> onNeighboursCleared;

        public CharactersGroup Group
        {
            get => group;
            set
            {
                if (value == group)
                    return;

                group = value;

                GroupChanged?.Invoke(this);
            }
        }

        public void AddNeighbour(IslandPart neighbour)
        {
            // A neighbour already listed is ignored; otherwise the link is recorded on both parts,
            // and each Add raises that list's Added event so its owner starts following the
            // other's group.
            if (neighbours.Contains(neighbour))
                return;

            neighbour.neighbours.Add(this);

            neighbours.Add(neighbour);

            // A bridge opens at once only if both groups are already active; otherwise the
            // activation handlers open it later.
            if (Group.IsActive && neighbour.Group.IsActive)
                EnableBridge(neighbour);
        }

        protected override void Initialize()
        {
            this.UList(out neighbours);

            Group.Activated += OnSelfGroundActivated;
            Group.Deactivated += OnSelfGroundDeactivated;

            // A neighbour entering the list is followed for its group's activation changes and is
            // dropped when it leaves or the list is cleared.
            neighbours.Added += onNeighbourAdded = (neighbour) =>
            {
                neighbour.Group.Activated += OnNeighbourGroundActivated;
                neighbour.Group.Deactivated += OnNeighbourGroundDeactivated;
            };
            neighbours.Removed += onNeighbourRemoved = (neighbour) =>
            {
                neighbour.Group.Activated -= OnNeighbourGroundActivated;
                neighbour.Group.Deactivated -= OnNeighbourGroundDeactivated;
            };
            neighbours.Cleared += onNeighboursCleared = (neighbours) =>
            {
                foreach (var neighbour in neighbours)
                {
                    neighbour.Group.Activated -= OnNeighbourGroundActivated;
                    neighbour.Group.Deactivated -= OnNeighbourGroundDeactivated;
                }
            };
        }

        protected override void Dispose()
        {
            Group.Activated -= OnSelfGroundActivated;
            Group.Deactivated -= OnSelfGroundDeactivated;

            neighbours.Added -= onNeighbourAdded;
            neighbours.Removed -= onNeighbourRemoved;
            neighbours.Cleared -= onNeighboursCleared;

            // The list's handlers are already detached here, so neighbours still listed are
            // unsubscribed directly.
            foreach (var neighbour in neighbours)
            {
                neighbour.Group.Activated -= OnNeighbourGroundActivated;
                neighbour.Group.Deactivated -= OnNeighbourGroundDeactivated;
            }
        }

        /// <summary>
        /// Own group became active: opens bridges toward each neighbour whose group is active too.
        /// </summary>
        private void OnSelfGroundActivated(IAbilityBase obj)
        {
            foreach (var neighbour in neighbours)
            {
                if (!neighbour.Group.IsActive)
                    continue;

                EnableBridge(neighbour);
            }
        }

        private void OnSelfGroundDeactivated(IAbilityBase obj)
        {
            foreach (var neighbour in neighbours)
                DisableBridge(neighbour);
        }

        /// <summary>
        /// Fires for any listed neighbour's group; the neighbour is taken from the owner of the
        /// ability that raised the event.
        /// </summary>
        private void OnNeighbourGroundActivated(IAbilityBase obj)
        {
            if (!Group.IsActive)
                return;

            var neighbour = obj.Owner as IslandPart;
            EnableBridge(neighbour);
        }

        private void OnNeighbourGroundDeactivated(IAbilityBase obj)
        {
            var neighbour = obj.Owner as IslandPart;
            DisableBridge(neighbour);
        }

        /// <summary>
        /// Goes from the neighbour's group to its island and then to the island's group, and adds
        /// all of this part's bridges to that group's scene graphs; if either lookup fails, nothing
        /// is added.
        /// </summary>
        private void EnableBridge(IslandPart neighbour)
        {
            if (neighbour.group.
                TryGetIsland(out var island) && 
                
                island.TryGetGroup(out var islandGroup))
            {
                foreach (var bridge in bridges)
                    islandGroup.AStarSceneGraphs.Add(bridge);
            }
        }

        /// <summary>
        /// Mirror of EnableBridge: removes all of this part's bridges from the same island group's
        /// scene graphs.
        /// </summary>
        private void DisableBridge(IslandPart neighbour)
        {
            if (neighbour.group.
                TryGetIsland(out var island) && 
                
                island.TryGetGroup(out var islandGroup))
            {
                foreach (var bridge in bridges)
                    islandGroup.AStarSceneGraphs.Remove(bridge);
            }
        }

        /// <summary>
        /// Adds every bridge to this part's own group's scene graphs, skipping ones already there,
        /// without checking any activation.
        /// </summary>
        internal void EnableAllBridges()
        {
            foreach (var bridge in bridges)
                if (!group.AStarSceneGraphs.Contains(bridge))
                    group.AStarSceneGraphs.Add(bridge);
        }

        public void RemoveNeighbours()
        {
            // Walks backwards because each Remove shrinks the list; each pair is unlinked on both
            // sides, and the Removed event unsubscribes the neighbour's group.
            for (int i = neighbours.Count - 1; i >= 0; i--)
            {
                var neighbour = neighbours[i];

                neighbours.Remove(neighbour);

                neighbour.neighbours.Remove(this);
            }
        }

        private void OnValidate()
        {
            // Editor-time fallback: takes the nearest CharactersGroup on this object or a parent
            // when none is assigned.
            if (group == null)
                group = transform.GetComponentInParent<CharactersGroup>();
        }

        private void OnDrawGizmosSelected()
        {
            // Neighbours exist only after Initialize, so nothing is drawn before then, for example
            // in edit mode.
            if (neighbours == null)
                return;

            Gizmos.color = Color.cyan;

            DrawHex(transform.position);

            for (int i = 0; i < neighbours.Count; i++)
            {
                var neighbour = neighbours[i];

                DrawHex(neighbour.transform.position);

                Gizmos.color = Color.cyan;

                Gizmos.DrawLine(transform.position, neighbour.transform.position);
            }

            Gizmos.color = Color.red;
            for (int i = 0; i < bridges.Count; i++)
            {
                var bridge = bridges[i];

                bridge.DrawGizmos();
            }
        }

        private void DrawHex(Vector3 pos)
        {
            // Draws submesh 0 of the group's hex model as a wireframe at pos.
            Gizmos.DrawWireMesh(group.Hex.Model, 0, pos);
        }
    }
}
