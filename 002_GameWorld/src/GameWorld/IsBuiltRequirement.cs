using System.Collections.Generic;
using GameWorld.Islands;
using UnityEngine;

namespace GameWorld
{
/// <summary>
/// Approved once every listed build part is built.
/// </summary>
public class IsBuiltRequirement : GameRequirement
{
	private void OnDrawGizmosSelected()
	{
	}

	public override bool IsApproved()
	{
		return default(bool);
	}

	protected override void Initialize()
	{
	}

	private void OnChanged(BuildPartAbility obj)
	{
	}

	private void CheckStatus()
	{
	}

	public List<BuildPartAbility> requirements;
	/// <summary>
	/// Built state of each part, matched to requirements by index. builtCount counts the true
	/// entries.
	/// </summary>
	private bool[] builtValues;
	private int builtCount;
	private bool isApproved;
}
}
