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
    /// <summary>
    /// Builds the target BuildPartAbility, raising BuildStarted and BuildEnded around the work.
    /// </summary>
    public class BuildAbility : Ability<Character>, IActiveAbility, ILifetime
    {
        public event Action<BuildAbility> BuildStarted;

        public event Action<BuildAbility> BuildEnded;

        public BuildPartAbility target;

        /// <summary>
        /// Only this class can set the progress value.
        /// </summary>
        public float BuildProgress { get; private set; }

        private float buildTime;

        private Coroutine actCoroutine;

        /// <summary>
        /// NonSerialized runtime flag that is not saved with the asset.
        /// </summary>
        [NonSerialized]
        public bool buildUpgrade;

        protected override void OnActivated()
        {
        }

        protected override void OnDeactivated()
        {
        }

        private IEnumerator ActCoroutine()
        {
            return default(IEnumerator);
        }
    }
}
