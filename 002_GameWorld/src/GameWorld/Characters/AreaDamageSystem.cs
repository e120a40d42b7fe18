/*
 * Collects radius damage requests during a frame, resolves them into hits on a worker job, and
 * applies those hits on the main thread. OnUpdate copies the requests added through AddDamage into
 * an array the job owns. The job scans the per-frame unit snapshots from CharacterSystem and
 * queues one entry for each unit hit. The next OnUpdate completes the job and passes the queue to
 * TakeDamage, so damage lands one update after it is requested.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Jobs;

namespace GameWorld.Characters
{
	public class AreaDamageSystem : LifetimeMonoBehaviour, IUpdatable, CharacterSystem.ICollectionDependency
	{
		public static AreaDamageSystem Instance { get; private set; }

		private NativeList<AreaDamage> areaDamages;
		private NativeQueue<AreaDamage> damagesQueue;
		private JobHandle jobHandle;
		DamageJob damageJob;

		protected override void Construct()
		{
			Instance = this;
			// CharacterSystem.Instance is only set in CharacterSystem's Enable, so that system
			// must be enabled before this runs; the unit count is just the starting capacity.
			areaDamages = new(CharacterSystem.Instance.characters.Count, Allocator.Persistent);
			damagesQueue = new(Allocator.Persistent);
		}

		protected override void Destroy()
		{
			// The job writes into damagesQueue, so it must finish before either container is
			// disposed.
			jobHandle.Complete();
			areaDamages.Dispose();
			damagesQueue.Dispose();
		}

		void CharacterSystem.ICollectionDependency.CompleteJobs()
		{
			jobHandle.Complete();
		}

		/// <summary>
		/// The request is skipped by the job when the source's slot no longer exists in the
		/// snapshot, including a source already disposed, whose Index is -1.
		/// </summary>
		public void AddDamage(float damage, float radius, Vector3 position, Character source, CharactersGroup attackGroup)
		{
			areaDamages.Add(new AreaDamage
			{
				sourceIndex = source.Index,
				radius = radius,
				damage = damage,
				attackGroupIndex = attackGroup.Index,
				position = position
			});
		}

		protected override void Enable()
		{
			AddLifetimeDependency(CharacterSystem.Instance);
		}

		protected override void Disable()
		{
			jobHandle.Complete();
		}

		int IUpdatable.GetUpdateOrder() => 0;
		void IUpdatable.OnUpdate()
		{
			jobHandle.Complete();

			// Each queued damage carries the unit it hit in targetIndex; the job has completed
			// above, so nothing writes while draining.
			while(damagesQueue.TryDequeue(out AreaDamage areaDamage))
			{
				CharacterSystem.Instance.characters[areaDamage.targetIndex].TakeDamage(areaDamage.damage);
			}

			damageJob = new DamageJob()
			{
				existingCharacters = CharacterSystem.Instance.ExistingCharacters,
				characterPositions = CharacterSystem.Instance.Positions,
				characterGroups = CharacterSystem.Instance.Groups,
				areaDamages = areaDamages.ToArray(Allocator.TempJob),
				appliedDamages = damagesQueue.AsParallelWriter()
			};
			areaDamages.Clear();
			jobHandle = damageJob.Schedule(damageJob.areaDamages.Length, 16);
			// The job is still running here, so freeing the copy is chained to finish after it.
			jobHandle = damageJob.areaDamages.Dispose(jobHandle);
		}

		[BurstCompile]
		private struct DamageJob : IJobParallelFor
		{
			[ReadOnly] public NativeArray<bool> existingCharacters;
			[ReadOnly] public NativeArray<Vector3> characterPositions;
			[ReadOnly] public NativeArray<int> characterGroups;
			[ReadOnly] public NativeArray<AreaDamage> areaDamages;
			[WriteOnly] public NativeQueue<AreaDamage>.ParallelWriter appliedDamages;

			public void Execute(int index)
			{
				AreaDamage areaDamage = areaDamages[index];
				if(areaDamage.sourceIndex < 0 || areaDamage.sourceIndex >= existingCharacters.Length || !existingCharacters[areaDamage.sourceIndex])
				{
					return;
				}
				Vector3 position = areaDamage.position;
				for(int characterIndex = 0; characterIndex < characterPositions.Length; characterIndex++)
				{
					if(!existingCharacters[characterIndex])
					{
						continue;
					}
					if(characterGroups[characterIndex] == areaDamage.attackGroupIndex) // same team
					{
						continue;
					}
					Vector3 dif = characterPositions[characterIndex] - position;
					// Squared distances avoid a square root; with radius 2, a unit offset by (1,
					// 1, 1) gives 3 ≤ 4 and is hit.
					if(dif.sqrMagnitude <= areaDamage.radius * areaDamage.radius)
					{
						// areaDamage is a local copy, so setting targetIndex leaves the input
						// array unchanged, and each unit hit gets its own queued entry.
						areaDamage.targetIndex = characterIndex;
						appliedDamages.Enqueue(areaDamage);
					}
				}
			}
		}

		/// <summary>
		/// One radius damage request; sourceIndex and attackGroupIndex are slot indexes from the
		/// unit and group registries, and the job sets targetIndex to the unit each hit lands on.
		/// </summary>
		public struct AreaDamage
		{
			public int sourceIndex;
			public float radius;
			public float damage;
			public int attackGroupIndex;
			public Vector3 position;
			public int targetIndex;
		}
	}
}
