using GameWorld.Islands;

namespace GameWorld
{
/// <summary>
/// Approved once the given earlier level stage is complete.
/// </summary>
public class PreviousStagesRequirement : GameRequirement
{
	public override bool IsApproved()
	{
		return default(bool);
	}

	private void OnDrawGizmosSelected()
	{
	}

	protected override void Initialize()
	{
	}

	private void OnChanged(LevelStage obj)
	{
	}

	private void CheckStatus()
	{
	}

	/// <summary>
	/// Stage that must be complete first.
	/// </summary>
	[UnityEngine.SerializeField] private LevelStage requirement;
	private bool isApproved;
}
}
