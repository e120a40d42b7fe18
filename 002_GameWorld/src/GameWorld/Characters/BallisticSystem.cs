/*
 * Moves projectiles along arced paths and deals damage when they arrive. Ballistic objects are
 * kept in three index-aligned collections: objects, transforms and motion data. Each OnUpdate
 * drops finished projectiles and refreshes the data of the rest. It then runs a transform job that
 * advances every position and reports arrivals by index. For each arrival it calls Hit and deals
 * 10 damage to the existing unit nearest the target point, using the snapshot arrays of the
 * CharacterSystem received through the lifetime callbacks.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using DG.Tweening;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Jobs;

namespace GameWorld.Characters
{
	public class BallisticSystem : LifetimeMonoBehaviour, IUpdatable, ILifetimePerceiver<Ballistic>, ILifetimePerceiver<CharacterSystem>
	{
		private UnityInterfacedList<Ballistic> ballisticList;
		private NativeList<BallisticData> ballisticData;
		private NativeQueue<int> ballisticDamage;
		private TransformAccessArray transformAccess;
		private CharacterSystem characterSystem;

		protected override void Construct()
		{
			ballisticList = new UnityInterfacedList<Ballistic>(this, 32);
			ballisticData = new NativeList<BallisticData>(Allocator.Persistent);
			ballisticDamage = new NativeQueue<int>(Allocator.Persistent);
			transformAccess = new TransformAccessArray(0, -1);
		}

		protected override void Destroy()
		{
			transformAccess.Dispose();
			ballisticData.Dispose();
			ballisticDamage.Dispose();
		}

		protected override void Enable()
		{
			AddLifetimeDependency(CharacterSystem.Instance);
		}

		protected override void Disable()
		{
			ballisticDamage.Clear();
		}

		void ILifetimePerceiver<Ballistic>.OnInitialized(Ballistic initialized)
		{
			// Appending to all three keeps index i pointing at the same projectile in each; the
			// data is a copy that OnUpdate refreshes every frame.
			ballisticList.Add(initialized);
			transformAccess.Add(initialized.transform);
			ballisticData.Add(initialized.Data);
		}

		void ILifetimePerceiver<Ballistic>.OnDisposed(Ballistic disposed)
		{
			// Removal swaps the last entry into the freed slot in all three collections, the same
			// way RemoveAtSwapBack does, so they stay aligned.
			for(int i = 0; i < ballisticList.Count; i++)
			{
				if(ReferenceEquals(ballisticList[i], disposed))
				{
					int lastIndex = ballisticList.Count - 1;
					ballisticList[i] = ballisticList[lastIndex];
					ballisticList.RemoveAt(lastIndex);
					transformAccess.RemoveAtSwapBack(i);
					ballisticData.RemoveAtSwapBack(i);
					break;
				}
			}
		}

		void ILifetimePerceiver<CharacterSystem>.OnInitialized(CharacterSystem initialized)
		{
			characterSystem = initialized;
		}

		void ILifetimePerceiver<CharacterSystem>.OnDisposed(CharacterSystem disposed)
		{
			if(characterSystem == disposed)
			{
				characterSystem = null;
			}
		}

		int IUpdatable.GetUpdateOrder() => 0;
		void IUpdatable.OnUpdate()
		{
			float deltaTime = Time.deltaTime;
			// Walking backwards means any entry swapped in from the end has already been visited
			// in this pass.
			for(int i = ballisticList.Count - 1; i >= 0; i--)
			{
				Ballistic ballistic = ballisticList[i];
				if(ballistic.IsDone)
				{
					int lastIndex = ballisticList.Count - 1;
					ballisticList[i] = ballisticList[lastIndex];
					ballisticList.RemoveAt(lastIndex);
					transformAccess.RemoveAtSwapBack(i);
					ballisticData.RemoveAtSwapBack(i);
				}
				else
				{
					ballisticData[i] = ballistic.Data;
				}
			}

			BallisticsJob job = new BallisticsJob()
			{
				deltaTime = deltaTime,
				datas = ballisticData.AsArray(),
				damages = ballisticDamage.AsParallelWriter()
			};
			// The job is completed at once so arrivals are handled this frame; nothing is removed
			// between the job and the loop below, so each queued index still points at the same
			// projectile.
			job.Schedule(transformAccess).Complete();

			while(ballisticDamage.TryDequeue(out int ballisticIndex))
			{
				ballisticList[ballisticIndex].Hit();
				if(characterSystem == null)
				{
					continue;
				}
				NativeArray<bool> existingCharacters = characterSystem.ExistingCharacters;
				NativeArray<Vector3> characterPositions = characterSystem.Positions;
				Vector3 hitPosition = ballisticData[ballisticIndex].targetPosition;
				// Stays -1 when no unit exists, which skips the damage.
				int characterIndex = -1;
				float nearestDistance = float.MaxValue;
				for(int i = 0; i < characterPositions.Length; i++)
				{
					float distance = Vector3.Distance(characterPositions[i], hitPosition);
					if(existingCharacters[i] && distance < nearestDistance)
					{
						nearestDistance = distance;
						characterIndex = i;
					}
				}
				if(characterIndex < 0 || characterIndex >= characterSystem.characters.Count || characterSystem.ExistingCharacters[characterIndex] == false)
				{
					continue;
				}
				Character characterObject = characterSystem.characters[characterIndex];
				characterObject.TakeDamage(10f);
			}
		}

		[BurstCompile(CompileSynchronously = true)]
		private struct BallisticsJob : IJobParallelForTransform
		{
			public float deltaTime;
			[ReadOnly] public NativeArray<BallisticData> datas;
			[WriteOnly] public NativeQueue<int>.ParallelWriter damages;

			public void Execute(int index, TransformAccess transform)
			{
				BallisticData data = datas[index];

				// Progress is recovered from the current position projected onto the start-target
				// line, which gives the eased value, so the sine ease is undone (asin) before it is
				// advanced by deltaTime / animationDuration; at 0.4 with a 0.1 step over a 1 second
				// duration it becomes 0.5, capped at 1.
				float ballisticDelta = Mathf.Min(Mathf.Asin(InverseLerp(data.startPosition, data.targetPosition, transform.position)) / (Mathf.PI * 0.5f) + deltaTime / data.animationDuration, 1f);
				transform.position = MathTween.EvaluateBallistic(data.startPosition, data.targetPosition, data.maxBallisticUp, MathTween.EvaluateSinChange(ballisticDelta));

				// Arrival is reported once progress reaches 1; projectiles leave the collections
				// only in OnUpdate, once IsDone is true.
				if(ballisticDelta >= 1f)
				{
					damages.Enqueue(index);
				}
			}

			/// <summary>
			/// Projects value onto the line from a to b and returns the fraction along it: with a
			/// at the origin, b at (10, 0, 0) and value at (4, 3, 0) it gives 40 / 100 = 0.4,
			/// ignoring height off the line.
			/// </summary>
			public static float InverseLerp(Vector3 a, Vector3 b, Vector3 value)
			{
				Vector3 AB = b - a;
				Vector3 AV = value - a;
				return Vector3.Dot(AV, AB) / Vector3.Dot(AB, AB);
			}
		}

		public struct BallisticData
		{
			public Vector3 targetPosition;
			public Vector3 startPosition;
			public float animationDuration;
			public float maxBallisticUp;
		}
	}
}
