/*
 * Base for a level stage: it holds a completion flag that subclasses set, and subclasses call
 * InvokeChanged to notify Changed listeners.
 */
using System;

using UnityEngine;

using CerealDevelopment.UnitFramework;

namespace GameWorld.Islands
{
	public class StageAbility : Ability<LevelStage>
	{
		public event Action<StageAbility> Changed;

		public bool IsComplete { get; protected set; }

		protected void InvokeChanged()
		{
			Changed?.Invoke(this);
		}
	}
}
