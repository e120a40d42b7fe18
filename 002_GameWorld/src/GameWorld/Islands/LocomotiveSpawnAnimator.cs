/*
 * When the owner's spawner building raises Spawned, moves the new unit along the polyline through
 * the positions transforms in duration seconds, scaling it by scaleCurve over the same time.
 * OnActivated subscribes to that event and OnDeactivated unsubscribes, so only units spawned while
 * this ability is active are animated. The coroutine splits the total time between segments in
 * proportion to their length, walks them one after another, and snaps the unit to the last point
 * at the curve's end scale once time runs out.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using CerealDevelopment.UnitFramework;

using GameWorld.Characters;

namespace GameWorld.Islands
{
	public class LocomotiveSpawnAnimator : Ability<IslandPart>
	{
		public List<Transform> positions;
		public AnimationCurve scaleCurve;

		public float duration;
		public bool xzOnly;

		private float[] lengths;

		private float length;

		private SpawnerBuildingAbility spawner;

		/// <summary>
		/// Keeps the spawner only when the owner has an IInitializedAbility that already reports
		/// itself initialized.
		/// </summary>
		protected override void Construct()
		{
			if (Owner.TryGetAbility<IInitializedAbility>(out var initializedAbility))
			{
				if (initializedAbility.IsInitialized == true)
				{
					if (Owner.TryGetAbility<SpawnerBuildingAbility>(out var spawnerBuilding) == true)
					{
						spawner = spawnerBuilding;
					}
				}
			}
		}

		protected override void OnActivated()
		{
			if (Owner.TryGetAbility<SpawnerBuildingAbility>(out var spawnerBuilding))
			{
				spawnerBuilding.Spawned += OnSpawned;
			}
		}

		protected override void OnDeactivated()
		{
			if (Owner.TryGetAbility<SpawnerBuildingAbility>(out var spawnerBuilding))
			{
				spawnerBuilding.Spawned -= OnSpawned;
			}
		}

		private void OnSpawned(SpawnerBuildingAbility spawnerBuilding, Character unit)
		{
			// The coroutine is started on Owner, not on this ability.
			Owner.StartCoroutine(MoveCoroutine(unit));
		}

		private IEnumerator MoveCoroutine(Character unit)
		{
			// Point positions are copied once, so moving the marker transforms during the
			// animation does not bend the path already under way.
			var positions = new Vector3[this.positions.Count];
			for (int i = 0; i < this.positions.Count; i++)
			{
				positions[i] = this.positions[i].position;
			}

			// One length per consecutive pair of points, so positions must hold at least two
			// transforms.
			var lengths = new float[positions.Length - 1];

			var length = 0f;

			for (int i = 0; i < lengths.Length; i++)
			{
				var from = positions[i];
				var to = positions[i + 1];

				// With xzOnly the distances are measured in the horizontal plane, and the unit
				// itself is moved at height 0.
				if (xzOnly == true)
				{
					from.y = 0;
					to.y = 0;
				}

				lengths[i] = Vector3.Distance(from, to);
				length += lengths[i];
			}

			// Lengths become fractions of the whole path that sum to 1: segments of 3 and 1 give
			// 0.75 and 0.25, which with duration 2 means 1.5 s and 0.5 s.
			for (int i = 0; i < lengths.Length; i++)
			{
				lengths[i] /= length;
			}

			var timer = 0f;
			var currentLengthIndex = 0;
			var currentLengthTimer = 0f;

			var segmentStart = positions[currentLengthIndex + 0];
			var segmentEnd = positions[currentLengthIndex + 1];

			if (xzOnly == true)
			{
				segmentStart.y = 0;
				segmentEnd.y = 0;
			}

			while (timer < duration)
			{
				var animPosition = timer / duration;
				var scale = scaleCurve.Evaluate(animPosition);

				// This segment's share of the total time, in seconds.
				var currentLength = lengths[currentLengthIndex] * duration;

				// Vector3.Lerp clamps its factor, so a frame that overshoots the segment's time
				// leaves the unit on segmentEnd.
				unit.transform.position = Vector3.Lerp(segmentStart, segmentEnd, currentLengthTimer / currentLength);
				unit.transform.localScale = scale * Vector3.one;

				currentLengthTimer += Time.deltaTime;
				if (currentLengthTimer >= currentLength)
				{
					currentLengthIndex++;
					// Past the last segment the unit is put on the final point, at its final scale, below.
					if (currentLengthIndex >= lengths.Length)
					{
						break;
					}
					// Time left over past the segment's end is carried into the next one, so a
					// long frame does not slow the whole walk.
					currentLengthTimer -= currentLength;

					segmentStart = positions[currentLengthIndex + 0];
					segmentEnd = positions[currentLengthIndex + 1];

					if (xzOnly == true)
					{
						segmentStart.y = 0;
						segmentEnd.y = 0;
					}
				}

				timer += Time.deltaTime;

				yield return null;

				// A unit its spawner destroyed meanwhile is left alone.
				if (unit == null)
				{
					yield break;
				}
			}

			unit.transform.position = segmentEnd;
			unit.transform.localScale = scaleCurve.Evaluate(1f) * Vector3.one;
		}
	}
}
