/*
 * Acts as the click marker on a resource. A click spawns a collect task under one team member,
 * aimed at this marker's resource. The perceiver callbacks mark the resource as targeted when a
 * task for it is created and unmark it when that task is disposed.
 */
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
[RequireComponent(typeof(PointerClickReceiver))]
public class CollectResourceClickHandler : LifetimeMonoBehaviour, ILifetimePerceiver<CollectItemTask>
{
	protected override void Initialize()
	{
		receiver = GetComponent<PointerClickReceiver>();
		receiver.Clicked += OnClicked;
	}

	protected override void Dispose()
	{
		receiver.Clicked -= OnClicked;
	}

	/// <summary>
	/// Sends the first member of the team with a collect task to the resource.
	/// </summary>
	private void OnClicked(PointerClickReceiver obj)
	{
		foreach (var member in targetTeam.units)
		{
			Instantiate(collectTaskPrefab, member.transform).resource = target;
			// Returns after the first unit, so one click spawns one task, and an empty team does
			// nothing.
			return;
		}
	}

	void ILifetimePerceiver<CollectItemTask>.OnInitialized(CollectItemTask initialized)
	{
		if (initialized.resource == target)
			target.MarkTargeted();
	}

	void ILifetimePerceiver<CollectItemTask>.OnDisposed(CollectItemTask disposed)
	{
		if (disposed.resource == target)
			target.UnmarkTargeted();
	}

	/// <summary>
	/// Not serialized; it is assigned in code after Instantiate, as CollectResourcesCycle does.
	/// </summary>
	[NonSerialized] public ItemResourceAbility target;
	[SerializeField] private CollectItemTask collectTaskPrefab;
	[SerializeField] private TeamInstanceAbility targetTeam;
	private PointerClickReceiver receiver;
}
}
