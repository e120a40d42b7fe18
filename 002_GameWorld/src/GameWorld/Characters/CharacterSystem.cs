/*
 * Keeps a slot-indexed registry of units and publishes per-frame snapshot arrays for jobs in other
 * systems: existence, positions, rotations, group and squad indexes. Each unit gets a slot when
 * initialized, reusing freed slots first, and every native list and the transform array are
 * indexed by that slot. Each OnUpdate copies the stored data into new snapshot arrays, samples the
 * transforms in a job, and refreshes group data after any add or removal. Snapshots are freed
 * later in OnLateUpdate, and dependents registered as ICollectionDependency finish their jobs
 * before containers are disposed.
 */
using System;
using System.Collections.Generic;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Jobs;
using Debug = UnityEngine.Debug;

namespace GameWorld.Characters
{
	public class CharacterSystem : LifetimeMonoBehaviour, IUpdatable, ILateUpdatable, ILifetimePerceiver<Character>, ILifetimePerceiver<CharacterSystem.ICollectionDependency>
	{
		private static CharacterSystem _instance;
		public static CharacterSystem Instance => _instance;

		/// <summary>
		/// Disposed units stay in this list with Index -1 until their slot is reused.
		/// </summary>
		public UnityInterfacedList<Character> characters;

		private NativeArray<bool> tempExistingCharacters;
		private NativeArray<Vector3> tempPositions;
		private NativeArray<int> tempGroups;
		private NativeArray<int> tempSquads;
		private NativeArray<Quaternion> tempRotations;
		private NativeList<int> emptyIndexes;

		private NativeList<bool> existingCharacters;
		private NativeList<Vector3> previousPositions;
		private NativeList<int> groups;
		private NativeList<int> squads;
		private NativeList<Quaternion> previousRotations;
		/// <summary>
		/// Indexed by group Index, with null where no existing unit has that group.
		/// </summary>
		public List<CharactersGroup> allGroups = new();
		private TransformAccessArray characterTransforms;

		/// <summary>
		/// OnLateUpdate moves snapshot arrays from the current list to the next list and disposes
		/// the next list, so arrays made in one OnUpdate live until the second OnLateUpdate after
		/// it.
		/// </summary>
		private List<IDisposable> disposeOnCurrentFrame = new();
		private List<IDisposable> disposeOnNextFrame = new();

		private UnityInterfacedList<ICollectionDependency> dependencies;
		private bool needsUpdate;
		public NativeArray<bool> ExistingCharacters => tempExistingCharacters;
		public NativeArray<Vector3> Positions => tempPositions;
		public NativeArray<int> Groups => tempGroups;
		public NativeArray<int> Squads => tempSquads;
		public NativeArray<Quaternion> Rotations => tempRotations;

		protected override void Construct()
		{
			characters = new UnityInterfacedList<Character>(this, 1024);
			dependencies = new UnityInterfacedList<ICollectionDependency>(this, 32);
			characterTransforms = new(0);
			emptyIndexes = new(Allocator.Persistent);
			existingCharacters = new(1024, Allocator.Persistent);
			previousPositions = new(1024, Allocator.Persistent);
			groups = new(1024, Allocator.Persistent);
			squads = new(1024, Allocator.Persistent);
			previousRotations = new(1024, Allocator.Persistent);
		}

		protected override void Destroy()
		{
			// Dependents' jobs may still be reading snapshot arrays, so those jobs are completed
			// before any container is disposed.
			for(int i = 0; i < dependencies.Count; i++)
			{
				dependencies[i].CompleteJobs();
			}
			characterTransforms.Dispose();
			emptyIndexes.Dispose();
			existingCharacters.Dispose();
			previousPositions.Dispose();
			groups.Dispose();
			squads.Dispose();
			previousRotations.Dispose();
			foreach(IDisposable dispose in disposeOnNextFrame)
			{
				dispose.Dispose();
			}
			disposeOnNextFrame.Clear();
			foreach(IDisposable dispose in disposeOnCurrentFrame)
			{
				dispose.Dispose();
			}
			disposeOnCurrentFrame.Clear();
		}

		void ILifetimePerceiver<ICollectionDependency>.OnInitialized(ICollectionDependency initialized)
		{
			dependencies.Add(initialized);
			initialized.AddLifetimeDependency(this);
		}

		void ILifetimePerceiver<ICollectionDependency>.OnDisposed(ICollectionDependency disposed)
		{
			disposed.CompleteJobs();
			dependencies.Remove(disposed);
			disposed.RemoveLifetimeDependency(this);
		}

		protected override void Enable()
		{
			// A second instance logs an error and leaves the first one in place.
			if(_instance != null)
			{
				Debug.LogError("Instance already assigned! ", _instance);
				return;
			}
			_instance = this;
		}

		protected override void Disable()
		{
			if(_instance == this)
			{
				_instance = null;
			}
		}

		public void Register(Character character)
		{
			// Only ties the unit's lifetime to this system; slot assignment is in OnInitialized.
			character.AddLifetimeDependency(this);
		}

		void ILifetimePerceiver<Character>.OnInitialized(Character initialized)
		{
			needsUpdate = true;
			int characterIndex;
			if(emptyIndexes.Length > 0)
			{
				characterIndex = emptyIndexes[^1];
				emptyIndexes.RemoveAtSwapBack(emptyIndexes.Length - 1);
				// A reused slot keeps the previous occupant's stored position, rotation, group and
				// squad until this system rewrites them.
				existingCharacters[characterIndex] = true;
				characterTransforms[characterIndex] = initialized.transform;
				characters[characterIndex] = initialized;
				initialized.Index = characterIndex;
				return;
			}
			characterIndex = existingCharacters.Length;
			initialized.Index = characterIndex;
			characterTransforms.Add(initialized.transform);
			characters.Add(initialized);
			existingCharacters.Add(true);
			previousPositions.Add(default);
			groups.Add(default);
			squads.Add(default);
			previousRotations.Add(default);
		}

		void ILifetimePerceiver<Character>.OnDisposed(Character disposed)
		{
			needsUpdate = true;
			existingCharacters[disposed.Index] = false;
			emptyIndexes.Add(disposed.Index);
			disposed.RemoveLifetimeDependency(this);
			disposed.Index = -1;
		}

		void ILateUpdatable.OnLateUpdate()
		{
			foreach(IDisposable dispose in disposeOnNextFrame)
			{
				dispose.Dispose();
			}
			disposeOnNextFrame.Clear();
			disposeOnNextFrame.AddRange(disposeOnCurrentFrame);
			disposeOnCurrentFrame.Clear();
		}

		/// <summary>
		/// Lower than the 0 used by the area damage and ballistic systems, which read the snapshot
		/// arrays built here.
		/// </summary>
		int IUpdatable.GetUpdateOrder() => -2;

		void IUpdatable.OnUpdate()
		{
			float deltaTime = Time.deltaTime;

			// The snapshot is copied before the transform job and UpdateData run, so others read
			// the positions, rotations, groups and squads stored during the previous OnUpdate, and
			// a slot appended since then reads defaults.
			tempExistingCharacters = new NativeArray<bool>(existingCharacters.AsArray(), Allocator.Persistent);
			tempPositions = new NativeArray<Vector3>(previousPositions.AsArray(), Allocator.Persistent);
			tempGroups = new NativeArray<int>(groups.AsArray(), Allocator.Persistent);
			tempSquads = new NativeArray<int>(squads.AsArray(), Allocator.Persistent);
			tempRotations = new NativeArray<Quaternion>(previousRotations.AsArray(), Allocator.Persistent);
			disposeOnCurrentFrame.Add(tempExistingCharacters);
			disposeOnCurrentFrame.Add(tempPositions);
			disposeOnCurrentFrame.Add(tempGroups);
			disposeOnCurrentFrame.Add(tempSquads);
			disposeOnCurrentFrame.Add(tempRotations);

			NativeArray<Vector3> characterVelocities = new NativeArray<Vector3>(previousPositions.Length, Allocator.TempJob);
			CollectTransformsJob collectTransformsJob = new CollectTransformsJob
			{
				characterPositions = tempPositions,
				previousPositions = previousPositions.AsArray(),
				characterVelocities = characterVelocities,
				characterRotations = tempRotations,
				previousRotations = previousRotations.AsArray(),
				deltaTime = deltaTime,
			};
			// Once this completes, previousPositions and previousRotations hold this frame's
			// transforms for the next snapshot.
			collectTransformsJob.Schedule(characterTransforms).Complete(); // wait for transforms to update positions
			characterVelocities.Dispose();

			// Group and squad slots are rebuilt only on updates after a unit was added or removed.
			if(needsUpdate)
			{
				UpdateData();
				needsUpdate = false;
			}
		}

		private void UpdateData()
		{
			allGroups.Clear();
			foreach(Character character in characters.UnderlyingList)
			{
				if(character.Index < 0 || !existingCharacters[character.Index])
				{
					continue;
				}
				int groupIndex = character.Group.Index;
				// Pads with nulls up to the group's Index, so groups 0 and 3 give [g0, null, null,
				// g3].
				while(allGroups.Count <= groupIndex)
				{
					allGroups.Add(null);
				}
				allGroups[groupIndex] = character.Group;
				groups[character.Index] = groupIndex;
				squads[character.Index] = character.SquadID;
			}
		}

		[BurstCompile(CompileSynchronously = true)]
		private struct CollectTransformsJob : IJobParallelForTransform
		{
			[ReadOnly] public NativeArray<Vector3> characterPositions;
			public NativeArray<Vector3> previousPositions;
			public NativeArray<Vector3> characterVelocities;
			[ReadOnly] public NativeArray<Quaternion> characterRotations;
			public NativeArray<Quaternion> previousRotations;
			public float deltaTime;

			public void Execute(int index, TransformAccess transform)
			{
				characterVelocities[index] = (transform.position - previousPositions[index]) / deltaTime;
				previousPositions[index] = transform.position;
				previousRotations[index] = transform.rotation;
			}
		}

		/// <summary>
		/// Implemented by systems whose jobs read the snapshot arrays; CompleteJobs is expected to
		/// return only once those jobs are done.
		/// </summary>
		public interface ICollectionDependency : IUnityObject, ILifetime
		{
			void CompleteJobs();
		}
	}
}
