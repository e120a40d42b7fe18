/*
 * Base for conditions that report approval through IsApproved and raise Changed so listeners can
 * re-read it.
 */
using System;
using CerealDevelopment.LifetimeManagement;

namespace GameWorld
{
public abstract class GameRequirement : LifetimeMonoBehaviour
{
	public event Action<GameRequirement> Changed;

	protected void InvokeChanged()
	{
		Changed?.Invoke(this);
	}

	public abstract bool IsApproved();
}
}
