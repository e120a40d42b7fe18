/*
 * Tracks a level stage's two conditions and raises Changed whenever either flips: IsApproved holds
 * while every listed GameRequirement is approved, and IsComplete holds while every child
 * StageAbility is complete. Construct gathers the builds and the requirement list. Initialize
 * follows requirements as they are added, removed or cleared. Both feed OnChanged overloads that
 * update a set or a flag array before CheckStatus compares counts. With no requirements or no
 * builds, the matching flag turns true at the first check.
 */
using System;
using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using UnityEngine;
using UnityEngine.Rendering;

namespace GameWorld.Islands
{
    public class LevelStage : Unit<LevelStage>
    {
        public event Action<LevelStage> Changed;

        public bool IsApproved { get; private set; }
        public bool IsComplete { get; private set; }

        private List<StageAbility> builds;
        /// <summary>
        /// Filled only by OnValidate; NonSerialized, so the editor value is not saved with the
        /// object.
        /// </summary>
        [NonSerialized] public Island island;
        /// <summary>
        /// Looked up again on every access.
        /// </summary>
        public Islands ParentHost => GetComponentInParent<Islands>();
        private UnityList<GameRequirement> requirements;
        private readonly HashSet<GameRequirement> approvedRequirements = new HashSet<GameRequirement>();
        private bool[] completeBuilds;
        /// <summary>
        /// Number of true entries in completeBuilds.
        /// </summary>
        private int completeBuildsCount;
        private Action<GameRequirement> onAdded, onRemoved;
        private Action<List<GameRequirement>> onCleared;

        private void OnValidate()
        {
            // Takes the first Island above the parent Islands host.
            island = transform.GetComponentInParent<Islands>()
                .GetComponentInParent<Island>();
        }

        protected override void Construct()
        {
            builds ??= new List<StageAbility>(GetComponentsInChildren<StageAbility>());
            requirements ??= new UnityList<GameRequirement>() { gameObject };
            // The build flags are sized once here; approvals are kept by requirement, so requirements
            // may come and go.
            completeBuilds ??= new bool[builds.Count];

            // Builds are followed from construction and all start as not complete; a build already
            // complete is counted only once it raises Changed.
            foreach (var build in builds)
                build.Changed += OnChanged;
        }

        protected override void Initialize()
        {
            // A new unapproved requirement still changes the count, so CheckStatus runs here to
            // drop IsApproved.
            requirements.Added += onAdded = (added) =>
            {
                added.Changed += OnChanged;
                if (added.IsApproved())
                    OnChanged(added);
                CheckStatus();
            };

            // Calls OnChanged on a requirement just removed; no longer listed, it counts as not
            // approved, so its approval is taken back.
            requirements.Removed += onRemoved = (removed) =>
            {
                removed.Changed -= OnChanged;
                if (removed.IsApproved())
                    OnChanged(removed);
                CheckStatus();
            };

            requirements.Cleared += onCleared = (removed) =>
            {
                foreach (var r in removed)
                {
                    r.Changed -= OnChanged;
                    if (r.IsApproved())
                        OnChanged(r);
                }
                CheckStatus();
            };

            // The requirements listed at construction are followed as if just added.
            foreach (var requirement in requirements)
            {
                requirement.Changed += OnChanged;
                OnChanged(requirement);
            }

            CheckStatus();
        }

        protected override void Dispose()
        {
            requirements.Added -= onAdded;
            requirements.Removed -= onRemoved;
            requirements.Cleared -= onCleared;

            foreach (var requirement in requirements)
                requirement.Changed -= OnChanged;

            foreach (var build in builds)
                build.Changed -= OnChanged;
        }

        /// <summary>
        /// Keeps the approved set in step with the requirements: an unchanged state returns before
        /// the set changes, so it holds each requirement once.
        /// </summary>
        private void OnChanged(GameRequirement obj)
        {
            var approved = requirements.Contains(obj) && obj.IsApproved();

            if (approvedRequirements.Contains(obj) == approved)
                return;

            if (approved)
                approvedRequirements.Add(obj);
            else
                approvedRequirements.Remove(obj);

            CheckStatus();
        }

        private void OnChanged(StageAbility obj)
        {
            // Builds not found at construction are ignored, and repeated events with an unchanged
            // state do nothing, so completeBuildsCount stays equal to the number of true flags.
            // With three builds, the second completing gives [false, true, false] and a count of
            // 1.
            var index = builds.IndexOf(obj);

            if (index == -1)
                return;

            if (completeBuilds[index] == obj.IsComplete)
                return;

            completeBuilds[index] = obj.IsComplete;

            if (obj.IsComplete)
                completeBuildsCount++;
            else
                completeBuildsCount--;

            CheckStatus();
        }

        private void CheckStatus()
        {
            // Approval is decided by counts: with 2 requirements and 1 approved, IsApproved is
            // false; once the second is approved it flips to true and Changed fires.
            if (approvedRequirements.Count == requirements.Count && !IsApproved)
            {
                IsApproved = true;
                Changed?.Invoke(this);
            }
            else if (approvedRequirements.Count != requirements.Count && IsApproved)
            {
                IsApproved = false;
                Changed?.Invoke(this);
            }

            // Checked apart from approval, so one call may raise Changed twice.
            if (completeBuildsCount == builds.Count && !IsComplete)
            {
                IsComplete = true;
                Changed?.Invoke(this);
            }
            else if (completeBuildsCount != builds.Count && IsComplete)
            {
                IsComplete = false;
                Changed?.Invoke(this);
            }
        }
    }
}
