/*
 * Completes the stage once duration seconds have passed since activation and raises Changed one
 * time.
 */
using CerealDevelopment.UnitFramework;

using UnityEngine;

namespace GameWorld.Islands
{
	public class TimerStage : StageAbility, IPassiveAbility
	{
		public float duration;

		private float timer;

		protected override void OnActivated()
		{
			timer = duration;
		}

		void IPassiveAbility.PassiveUpdate()
		{
			if (IsComplete == false)
			{
				// The check comes before the decrement, so completion lands on the frame after the
				// timer crosses zero.
				if (timer < 0)
				{
					IsComplete = true;
					InvokeChanged();
				}

				timer -= Time.deltaTime;
			}
		}
	}
}
