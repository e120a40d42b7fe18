using System;
using System.Runtime.CompilerServices;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using GameWorld.Characters.Tasks;
using UI;
using UnityEngine;

namespace Gameplay.CoreLoop
{
/// <summary>
/// Needs a PointerClickReceiver on the same object, so clicks can reach this handler.
/// </summary>
[RequireComponent(typeof(PointerClickReceiver))]
public class CollectResourceClickHandler : LifetimeMonoBehaviour, ILifetimePerceiver<CollectItemTask>
{
	protected override void Initialize()
	{
	}

	protected override void Dispose()
	{
	}

	private void OnClicked(PointerClickReceiver obj)
	{
	}

	void ILifetimePerceiver<CollectItemTask>.OnInitialized(CollectItemTask initialized)
	{
	}

	void ILifetimePerceiver<CollectItemTask>.OnDisposed(CollectItemTask disposed)
	{
	}

	/// <summary>
	/// Resource this handler collects. It is not serialized, so it is set at runtime.
	/// </summary>
	[NonSerialized] public global::GameWorld.Characters.ItemResourceAbility target;
	/// <summary>
	/// Prefab for the collect task sent to a team member.
	/// </summary>
	[SerializeField] private CollectItemTask collectTaskPrefab;
	[SerializeField] private TeamInstanceAbility targetTeam;
	/// <summary>
	/// Receiver found on this object, as required by the RequireComponent attribute.
	/// </summary>
	private PointerClickReceiver receiver;
}
}
