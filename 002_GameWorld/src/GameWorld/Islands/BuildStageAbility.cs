using GameWorld.Characters;
using UnityEngine;
using Gameplay.CoreLoop;

namespace GameWorld.Islands
{
	/// <summary>
	/// Build stage of the core loop that is linked to one BuildPartAbility.
	/// </summary>
	public class BuildStageAbility : StageAbility
	{
		public BuildPartAbility build;
		private BuildClickHandler handler;

		/// <summary>
		/// Gives the part to its click handler; complete once the part is built.
		/// </summary>
		protected override void Initialize()
		{
			handler = GetComponentInChildren<BuildClickHandler>();
			handler.target = build;
			build.Built += OnBuilt;
			if (build.IsConstructed)
				OnBuilt(build);
		}

		protected override void Dispose()
		{
			build.Built -= OnBuilt;
		}

		private void OnBuilt(BuildPartAbility part)
		{
			build.Built -= OnBuilt;
			IsComplete = true;
			InvokeChanged();
		}
	}
}
