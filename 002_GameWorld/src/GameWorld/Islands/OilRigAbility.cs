/*
 * Pays out income on a timer and animates the rig's rotor bones. Activation opens one income flow
 * from the rig's own transform; each passive update, once the timer drops below zero, every
 * inactive flow hands incomeCount of item to listeners through Collected as one ItemContainer and
 * adds one cooldown to the timer. The same update spins the rotors at a speed shaped by
 * accelerationCurve.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CerealDevelopment.UnitFramework;

using GameWorld.Characters;
using GameWorld.Items;

namespace GameWorld.Islands
{
	public class OilRigAbility : BuildingAbility, ICollectAbility, IPassiveAbility
	{
		public event Action<ICollectAbility, ItemContainer> Collected;

		public float incomeCooldown;

		public int incomeCount;
		public ItemObject item;

		public AnimationCurve accelerationCurve;

		private float animationTimer;

		public Transform rotorBone00;

		public Transform rotorBone01;
		public Transform rotorBone01Solver;
		public Transform rotorBone01Target;

		public Transform rotorBone02;
		public Transform rotorBone02Target;

		public Transform rotorBone03;
		public Transform rotorBone03Target01;
		public Transform rotorBone03Target02;

		private float timer;

		private readonly List<IncomeFlow> incomeFlows = new List<IncomeFlow>();

		protected override void OnActivated()
		{
			CreateIncomeFlow(this);
		}

		/// <summary>
		/// Opens one more flow of income from the source's place.
		/// </summary>
		private void CreateIncomeFlow(Component source)
		{
			incomeFlows.Add(new IncomeFlow { source = source.transform });
		}

		/// <summary>
		/// Hands count of item out along the flow as one collection; the flow is active meanwhile.
		/// </summary>
		private void SpawnIncomeFX(IncomeFlow flow, ItemObject item, int count)
		{
			flow.isActive = true;
			var income = new ItemContainer { sourcePoint = flow.source };
			income.Collect(item, count);
			Collected?.Invoke(this, income);
			flow.isActive = false;
		}

		void IPassiveAbility.PassiveUpdate()
		{
			if (timer < 0)
			{
				foreach (IncomeFlow flow in incomeFlows)
				{
					if (flow.isActive == false)
					{
						SpawnIncomeFX(flow, item, incomeCount);
						// Each payout adds one cooldown: with incomeCooldown 2, a timer at -0.01
						// pays out and goes back to 1.99, then this frame's deltaTime is taken off
						// below.
						timer += incomeCooldown;
					}
				}
			}

			timer -= Time.deltaTime;

			// The phase advances 3 × incomeCooldown cycles per second, and its fractional part, a
			// value in [0, 1), is fed to the curve, so the rotor speed repeats that many times per
			// second.
			this.animationTimer += Time.deltaTime * incomeCooldown * 3;

			var factor = this.animationTimer - (int)this.animationTimer;
			var animationFactor = this.accelerationCurve.Evaluate(factor);

			// Bones left unassigned are skipped.
			if (rotorBone00)
			{
				// 3600 × 0.1 comes to incomeCooldown × 360 degrees per second about Y, scaled by
				// the curve value.
				this.rotorBone00.localEulerAngles += new Vector3(0f, 1f, 0f) * animationFactor * incomeCooldown * 3600 * Time.deltaTime * 0.1f;
			}

			if (rotorBone01Solver && rotorBone01Target)
			{
				// The target follows the solver's world position each frame.
				this.rotorBone01Target.position = rotorBone01Solver.position;
			}

			if (rotorBone02)
			{
				// The same rate halved, 180 degrees per second per unit of cooldown, about Z.
				this.rotorBone02.localEulerAngles += new Vector3(0f, 0f, 1f) * animationFactor * incomeCooldown * 3600 * Time.deltaTime * 0.05f;
			}
		}
	}
}
