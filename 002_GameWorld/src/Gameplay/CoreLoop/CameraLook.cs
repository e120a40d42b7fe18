using System.Runtime.CompilerServices;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using CerealDevelopment.UnitFramework;
using Cinemachine;
using GameWorld.Islands;
using UI;
using UnityEngine;

namespace Gameplay.CoreLoop
{
/// <summary>
/// Camera ability of the game cycle. It runs as a passive ability and in late update, and it
/// watches ground abilities as they are created and disposed.
/// </summary>
public class CameraLook : Ability<GameCycle>, IPassiveAbility, ILateUpdatable, ILifetimePerceiver<GroundAbility>
{
	protected override void Initialize()
	{
	}

	void ILifetimePerceiver<GroundAbility>.OnInitialized(GroundAbility initialized)
	{
	}

	void ILifetimePerceiver<GroundAbility>.OnDisposed(GroundAbility disposed)
	{
	}

	private void OnGroundActivated(IAbilityBase obj)
	{
	}

	private void OnGroundDeactivated(IAbilityBase obj)
	{
	}

	protected override void OnActivated()
	{
	}

	protected override void OnDeactivated()
	{
	}

	void IPassiveAbility.PassiveUpdate()
	{
	}

	void ILateUpdatable.OnLateUpdate()
	{
	}

	public Cinemachine.CinemachineVirtualCamera virtualCamera;
	public CinemachineTargetGroup targetGroup;
	public SwipeControls swipeControls;
	public global::GameWorld.Islands.Island playerIsland;
	/// <summary>
	/// Radius of the ground area, in world units.
	/// </summary>
	public float groundRadius;
	/// <summary>
	/// Range for the camera's Z offset, as min in x and max in y.
	/// </summary>
	public UnityEngine.Vector2 zOffsetRange;
	/// <summary>
	/// Orbit angles around the Y and X axes, kept between frames.
	/// </summary>
	private float rotationY;
	private float rotationX;
}
}
