/*
 * An island ability that keeps a private list of level stages.
 */
using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using UnityEngine;

namespace GameWorld.Islands
{
	public class BuildOrderAbility : Ability<Island>
	{
		private List<LevelStage> buildStages;
	}
}
