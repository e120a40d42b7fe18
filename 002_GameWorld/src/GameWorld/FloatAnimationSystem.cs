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
	protected override void Construct()
	{
		transforms = new List<Transform>();
		animations = new List<FloatAnimation>();
		startPositions = new List<Vector3>();
	}

	protected override void Enable()
	{
		Context.Updator.AddUpdatable(this);
	}

	protected override void Disable()
	{
		Context.Updator.RemoveUpdatable(this);
	}

	/// <summary>
	/// Each axis swings by its amplitude around the start position, shifted by its offset.
	/// </summary>
	void IUpdatable.OnUpdate()
	{
		for (int i = 0; i < animations.Count; i++)
		{
			Vector3 offsets = animations[i].offsets;
			Vector3 wave = new Vector3(Mathf.Sin(Time.time + offsets.x), Mathf.Sin(Time.time + offsets.y), Mathf.Sin(Time.time + offsets.z));
			transforms[i].localPosition = startPositions[i] + Vector3.Scale(animations[i].amplitude, wave);
		}
	}

	void ILifetimePerceiver<FloatAnimation>.OnInitialized(FloatAnimation initialized)
	{
		animations.Add(initialized);
		transforms.Add(initialized.transform);
		startPositions.Add(initialized.transform.localPosition);
	}

	void ILifetimePerceiver<FloatAnimation>.OnDisposed(FloatAnimation disposed)
	{
		int index = animations.IndexOf(disposed);
		if (index < 0)
			return;
		animations.RemoveAt(index);
		transforms.RemoveAt(index);
		startPositions.RemoveAt(index);
	}

	/// <summary>
	/// Kept in step with animations, index for index. Add and remove entries in all three lists
	/// together.
	/// </summary>
	private List<Transform> transforms;
	private List<FloatAnimation> animations;
	private List<Vector3> startPositions;
}
}
