/*
 * Mirrors a level stage's IsComplete as approval and forwards only real flips as Changed.
 */
using GameWorld.Islands;

namespace GameWorld
{
public class PreviousStagesRequirement : GameRequirement
{
	public override bool IsApproved()
	{
		return isApproved;
	}

	private void OnDrawGizmosSelected()
	{
	}

	protected override void Initialize()
	{
		requirement.Changed += OnChanged;
		// Checks once at start, so a stage that is already complete approves without waiting for
		// an event.
		CheckStatus();
	}

	private void OnChanged(LevelStage obj)
	{
		CheckStatus();
	}

	private void CheckStatus()
	{
		if (isApproved == requirement.IsComplete)
			return;

		isApproved = requirement.IsComplete;
		InvokeChanged();
	}

	[UnityEngine.SerializeField] private LevelStage requirement;
	private bool isApproved;
}
}
