/*
 * Orbits a Cinemachine target group with swipe drags and frames the active ground pieces. Grounds
 * join the group as they activate and leave it as they deactivate or are disposed. PassiveUpdate
 * adds each frame's drag to two stored angles. Late update applies those angles to the group and
 * clamps the camera's local z offset. Activating or deactivating the ability turns the virtual
 * camera on or off.
 */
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
public class CameraLook : Ability<GameCycle>, IPassiveAbility, ILateUpdatable, ILifetimePerceiver<GroundAbility>
{
	/// <summary>
	/// The orbit starts from the target group's turn in the scene.
	/// </summary>
	protected override void Initialize()
	{
		rotationX = targetGroup.transform.eulerAngles.x;
		rotationY = targetGroup.transform.eulerAngles.y;
	}

	void ILifetimePerceiver<GroundAbility>.OnInitialized(GroundAbility initialized)
	{
		initialized.Activated += OnGroundActivated;
		initialized.Deactivated += OnGroundDeactivated;
		// A ground that is already active when first seen is added now, since its Activated event
		// has already passed.
		if (initialized.IsActive)
			OnGroundActivated(initialized);
	}

	void ILifetimePerceiver<GroundAbility>.OnDisposed(GroundAbility disposed)
	{
		disposed.Activated -= OnGroundActivated;
		disposed.Deactivated -= OnGroundDeactivated;
		// Removes the ground from the group on dispose, even if it is still active.
		OnGroundDeactivated(disposed);
	}

	private void OnGroundActivated(IAbilityBase obj)
	{
		// Each ground joins with weight 1 and groundRadius as its framing radius.
		targetGroup.AddMember(((GroundAbility)obj).transform, 1f, groundRadius);
	}

	private void OnGroundDeactivated(IAbilityBase obj)
	{
		targetGroup.RemoveMember(((GroundAbility)obj).transform);
	}

	protected override void OnActivated()
	{
		virtualCamera.enabled = true;
	}

	protected override void OnDeactivated()
	{
		virtualCamera.enabled = false;
	}

	/// <summary>
	/// The frame's swipe turns the orbit, a pixel a degree.
	/// </summary>
	void IPassiveAbility.PassiveUpdate()
	{
		rotationY += swipeControls.drag.x;
		// Vertical drag is subtracted, so a positive drag.y lowers the pitch angle.
		rotationX -= swipeControls.drag.y;
	}

	void ILateUpdatable.OnLateUpdate()
	{
		// Roll is held at zero; only pitch and yaw come from the swipes.
		targetGroup.transform.rotation = Quaternion.Euler(rotationX, rotationY, 0f);
		var offset = virtualCamera.transform.localPosition;
		// x is the minimum and y the maximum, so a range of (-20, -5) turns -30 into -20.
		offset.z = Mathf.Clamp(offset.z, zOffsetRange.x, zOffsetRange.y);
		virtualCamera.transform.localPosition = offset;
	}

	public CinemachineVirtualCamera virtualCamera;
	public CinemachineTargetGroup targetGroup;
	public SwipeControls swipeControls;
	public Island playerIsland;
	public float groundRadius;
	public Vector2 zOffsetRange;
	private float rotationY;
	private float rotationX;
}
}
