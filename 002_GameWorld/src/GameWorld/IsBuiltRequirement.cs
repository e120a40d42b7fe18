/*
 * Approves only once every listed build part is constructed. It keeps a per-part flag and a count
 * of built parts, and raises Changed only when approval flips.
 */
using System.Collections.Generic;
using GameWorld.Islands;
using UnityEngine;

namespace GameWorld
{
public class IsBuiltRequirement : GameRequirement
{
	private void OnDrawGizmosSelected()
	{
	}

	public override bool IsApproved()
	{
		return isApproved;
	}

	protected override void Initialize()
	{
		builtValues = new bool[requirements.Count];
		foreach (var requirement in requirements)
		{
			requirement.Changed += OnChanged;
			// Seeds the flags and the count from each part's current state, since the array starts
			// all false.
			OnChanged(requirement);
		}

		CheckStatus();
	}

	private void OnChanged(BuildPartAbility obj)
	{
		var index = requirements.IndexOf(obj);
		if (builtValues[index] == obj.IsConstructed)
			return;

		builtValues[index] = obj.IsConstructed;
		builtCount += obj.IsConstructed ? 1 : -1;
		CheckStatus();
	}

	private void CheckStatus()
	{
		// Approved exactly when the count equals the list size, so 3 of 3 built turns it on. An
		// empty list approves at start.
		if (isApproved == (builtCount == requirements.Count))
			return;

		isApproved = !isApproved;
		InvokeChanged();
	}

	public List<BuildPartAbility> requirements;
	private bool[] builtValues;
	private int builtCount;
	private bool isApproved;
}
}
