/*
 * Builds a target part over time while active: a coroutine raises BuildProgress from 0 to 1, then
 * tells the target to complete its next level and raises BuildEnded.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using GameWorld.Islands;
using UnityEngine;

#endregion

namespace GameWorld.Characters
{
    public class BuildAbility : Ability<Character>, IActiveAbility
    {
        public event Action<BuildAbility> BuildStarted;

        public event Action<BuildAbility> BuildEnded;

        public BuildPartAbility target;

        public float BuildProgress { get; private set; }

        private float buildTime;

        private Coroutine actCoroutine;

        [NonSerialized]
        public bool buildUpgrade;

        protected override void OnActivated()
        {
            // Activation without a target starts nothing.
            if (target != null)
                actCoroutine = StartCoroutine(ActCoroutine());
        }

        protected override void OnDeactivated()
        {
            // Stopping keeps BuildProgress as it was; the next activation restarts from zero.
            if (actCoroutine != null)
                StopCoroutine(actCoroutine);
        }

        /// <summary>
        /// Progress grows by the owner's build speed each second; at 1 the target completes its
        /// next level.
        /// </summary>
        private IEnumerator ActCoroutine()
        {
            buildTime = 0f;
            BuildProgress = 0f;
            BuildStarted?.Invoke(this);
            while (BuildProgress < 1f)
            {
                yield return null;
                buildTime += Time.deltaTime;
                // Progress is elapsed seconds times build speed, clamped at 1: a speed of 0.25
                // finishes after 4 seconds.
                BuildProgress = Mathf.Min(1f, buildTime * Owner.values.buildSpeed.value);
            }
            // Cleared before completion, so a deactivation afterwards does not try to stop a
            // finished coroutine.
            actCoroutine = null;
            target.CompleteNextLevel();
            BuildEnded?.Invoke(this);
        }
    }
}
