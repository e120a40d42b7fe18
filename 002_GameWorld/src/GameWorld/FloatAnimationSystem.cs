using System.Collections.Generic;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using UnityEngine;

namespace GameWorld
{
/// <summary>
/// Moves all registered FloatAnimation objects in one update.
/// </summary>
public class FloatAnimationSystem : LifetimeMonoBehaviour, IUpdatable, ILifetimePerceiver<FloatAnimation>
{
	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	void IUpdatable.OnUpdate()
	{
	}

	void ILifetimePerceiver<FloatAnimation>.OnInitialized(FloatAnimation initialized)
	{
	}

	void ILifetimePerceiver<FloatAnimation>.OnDisposed(FloatAnimation disposed)
	{
	}

	/// <summary>
	/// Kept in step with animations, index for index. Add and remove entries in both lists
	/// together.
	/// </summary>
	private List<Transform> transforms;
	private List<FloatAnimation> animations;
}
}
