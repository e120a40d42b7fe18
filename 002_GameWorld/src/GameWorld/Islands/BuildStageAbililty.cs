using GameWorld.Characters;
using UnityEngine;
using Gameplay.CoreLoop;

namespace GameWorld.Islands
{
	/// <summary>
	/// Build stage of the core loop that is linked to one BuildPartAbility.
	/// </summary>
	public class BuildStageAbililty : StageAbility
	{
		public BuildPartAbility build;
		private BuildClickHandler handler;
		public BuildStageAbililty() { }
	}
}
