/*
 * Keeps a set of characters alive around a building in step with its level. When the owner's
 * IInitializedAbility raises Initialized, the ability spawns units up to GetLevel() and starts
 * following its own Changed event. Level changes can add units and raise their level. Killed units
 * leave the list, and with canRegenerate they are counted and respawned one per timeToRegenerate
 * in the passive update. Spawned is raised only for units created after the owner is initialized,
 * and LocomotiveSpawnAnimator listens to that event.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CerealDevelopment.UnitFramework;

using GameWorld.Characters;

namespace GameWorld.Islands
{
	public class SpawnerBuildingAbility : BuildingAbility, IPassiveAbility
	{
		public event Action<SpawnerBuildingAbility, Character> Spawned;

		public Character characterPrefab;

		public bool spawnNewUnitsPerLevel;
		public bool upgradeUnits;

		public List<Transform> spawnSources;

		[SerializeField]
		private List<Character> spawned;

		public bool canRegenerate;
		public float timeToRegenerate;

		private int charactersToRegenerate;
		private float regenerateTimer;
		private Action<IInitializedAbility> onInitialized;

		protected override void Initialize()
		{
			spawned = new List<Character>();
			regenerateTimer = timeToRegenerate;
		}

		protected override void OnActivated()
		{
			if (Owner.TryGetAbility<IInitializedAbility>(out var ability) == true)
			{
				// The handler is kept in onInitialized so that OnDeactivated can unsubscribe the
				// very same delegate.
				ability.Initialized += onInitialized = (initialized) =>
				{
					OnChanged(null);

					if (this.characterPrefab)
					{
						// Spawn new units, if less than this.GetLevel()
						for (int i = spawned.Count; i < this.GetLevel(); i++)
						{
							Spawn();
						}

						// Save not spawned units
						charactersToRegenerate = this.GetLevel() - spawned.Count;
					}

					if (Initialized == false)
					{
						Changed += OnChanged;
					}
				};
			}
		}

		protected override void OnDeactivated()
		{
			// Deactivation destroys every spawned unit and clears the list, so a later activation
			// starts with none.
			foreach (var spawn in spawned)
			{
				Destroy(spawn.gameObject);
			}

			spawned.Clear();

			Changed -= OnChanged;

			if (Owner.TryGetAbility<IInitializedAbility>(out var ability) == true)
			{
				ability.Initialized -= onInitialized;
			}
		}

		void IPassiveAbility.PassiveUpdate()
		{
			if (this.characterPrefab)
			{
				var ability = Owner.GetOrCreateAbility<IInitializedAbility>();
				if (ability.IsInitialized == true)
				{
					if (canRegenerate == true && charactersToRegenerate > 0)
					{
						// The regeneration timer only counts down while units are waiting. With
						// timeToRegenerate 5, a pending unit appears once the timer falls below
						// zero, and the timer then goes back to about 5 for the next one.
						if (this.regenerateTimer < 0f)
						{
							Spawn();

							charactersToRegenerate--;
							this.regenerateTimer += timeToRegenerate;
						}

						this.regenerateTimer -= Time.deltaTime;
					}
				}
			}
		}

		/// <summary>
		/// Replaces all current units with a new set sized to the current level.
		/// </summary>
		public void Respawn()
		{
			foreach (var spawn in spawned)
			{
				Destroy(spawn.gameObject);
			}

			spawned.Clear();

			// Spawn new units, if less than this.GetLevel()
			for (int i = spawned.Count; i < this.GetLevel(); i++)
			{
				Spawn();
			}

			// Save not spawned units
			charactersToRegenerate = this.GetLevel() - spawned.Count;
		}

		private void OnChanged(BuildingAbility obj)
		{
			if (spawnNewUnitsPerLevel == true)
			{
				// Spawn new units, if less than this.GetLevel()
				while (spawned.Count < this.GetLevel())
				{
					Spawn();
				}

				// Killed units waiting to regenerate are replaced already
				charactersToRegenerate = this.GetLevel() - spawned.Count;
			}

			if (upgradeUnits == true)
			{
				foreach (var spawn in spawned)
				{
					if (spawn.TryGetAbility<UpgradableUnitAbility>(out var ability) == true)
					{
						ability.SetLevel(this.GetLevel());
					}
				}
			}
		}

		private void Spawn()
		{
			// With no spawn sources set, ten points sampled from the owner's transform are used
			// instead.
			var spawnSources = this.spawnSources.Count == 0 ? Owner.transform.SamplePoints(10) : this.spawnSources;

			var spawn = characterPrefab.CreateClone<Character>();
			{
				// If the level data for the current level carries an "Hp" value under
				// "HealthAbility", the clone gets that HP.
				if (this.levels.TryGetValue(this.GetLevel(), out var value) == true)
				{
					var healthValues = value.GetAbilityValues("HealthAbility");
					if (healthValues != null)
					{
						if (healthValues.TryGetValue("Hp", out var targetHp) == true)
						{
							if (spawn.TryGetAbility<HealthAbility>(out var health) == true)
							{
								health.SetHp(targetHp);
							}
						}
					}
				}

				spawn.transform.position = spawnSources.GetRandom().position;
				spawn.SetParent(Owner, Vector3.one, true);

				spawned.Add(spawn);

				if (spawn.TryGetAbility<HealthAbility>(out var ability) == true)
				{
					// Any damage event kills the unit outright, passing that damage on to Kill.
					ability.Damaged += (_, damage) => ability.Kill(gameState, damage);
					ability.Killed += OnKilled;
				}

				var initializedAbility = Owner.GetOrCreateAbility<IInitializedAbility>();
				if (initializedAbility.IsInitialized == true)
				{
					// Units created before the owner is initialized are not announced.
					Spawned?.Invoke(this, spawn);
				}
			}
		}

		private void OnKilled(HealthAbility health, Damage damage)
		{
			// Units killed before the owner is initialized are only removed from the list, never
			// counted for regeneration.
			spawned.Remove(health.Owner);

			var ability = Owner.GetOrCreateAbility<IInitializedAbility>();
			if (ability.IsInitialized == true)
			{
				if (canRegenerate == true)
				{
					charactersToRegenerate++;
				}
			}
		}
	}
}
