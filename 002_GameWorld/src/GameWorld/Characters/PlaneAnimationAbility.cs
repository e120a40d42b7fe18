/*
 * Exposes a rotor Transform as a passive character ability, with no logic of its own.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using UnityEngine;
namespace GameWorld.Characters
{
	public class PlaneAnimationAbility : Ability<Character>, IPassiveAbility
	{
		public Transform rotor;
	}
}
