/*
 * An island-part ability that keeps a public animation curve and a private coroutine reference.
 */
using CerealDevelopment.UnitFramework;
using UnityEngine;

namespace GameWorld.Islands
{
	public class BuildAnimationAbility : Ability<IslandPart>
	{
		public AnimationCurve curve;
		private Coroutine actCoroutine;
	}
}
