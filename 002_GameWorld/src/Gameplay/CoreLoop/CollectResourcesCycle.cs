/*
 * Gives each resource that comes alive its own click marker, parented to that resource. The marker
 * is destroyed when the resource is disposed, and pairs maps each resource to its marker.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using GameWorld.Characters.Tasks;
using UI;
using UnityEngine.UI;

namespace Gameplay.CoreLoop
{
public class CollectResourcesCycle : Ability<GameCycle>, ILifetimePerceiver<ItemResourceAbility>
{
	void ILifetimePerceiver<ItemResourceAbility>.OnInitialized(ItemResourceAbility initialized)
	{
		var handler = Instantiate(toBuildMarker, initialized.transform);
		handler.target = initialized;
		// Dictionary.Add throws if the same resource is reported twice.
		pairs.Add(initialized, handler);
	}

	private void OnClicked(PointerClickReceiver obj)
	{
	}

	void ILifetimePerceiver<ItemResourceAbility>.OnDisposed(ItemResourceAbility disposed)
	{
		// Gets the marker and drops the entry in one lookup; a resource with no entry is ignored.
		if (pairs.Remove(disposed, out var handler))
			Destroy(handler.gameObject);
	}

	public CollectResourceClickHandler toBuildMarker;
	public Dictionary<ItemResourceAbility, CollectResourceClickHandler> pairs = new Dictionary<ItemResourceAbility, CollectResourceClickHandler>();
}
}
