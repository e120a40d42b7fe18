using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using Cinemachine;
using UI;
using UnityEngine;

namespace Gameplay.CoreLoop
{
/// <summary>
/// Shows the resource-collect tutorial hint, up to maxShowCount times.
/// </summary>
public class ResourceTutorialAbility : Ability<GameCycle>, IPassiveAbility
{
	/// <summary>
	/// Only this class can set the count.
	/// </summary>
	public int ShownCount
	{
		get
		{
			return shownCount;
		}
		private set
		{
			shownCount = value;
		}
	}

	protected override void Initialize()
	{
	}

	protected override void Dispose()
	{
	}

	private void OnInitialized(CollectResourceClickHandler initialized)
	{
	}

	private void OnDisposed(CollectResourceClickHandler disposed)
	{
	}

	private void OnClicked(PointerClickReceiver obj)
	{
	}

	void IPassiveAbility.PassiveUpdate()
	{
	}

	private IEnumerator TutorialCoroutine(CollectResourceClickHandler target)
	{
		return null;
	}

	public GameTutorialPanel gameTutorialPanel;
	private int shownCount;
	/// <summary>
	/// Once ShownCount reaches this value, no more hints are shown.
	/// </summary>
	public int maxShowCount;
	/// <summary>
	/// Delays in seconds before the first hint and before each later hint, counted by showTimer.
	/// </summary>
	public float firstShowDelay;
	public float showDelay;
	private float showTimer;
	private UnityList<CollectResourceClickHandler> resources;
	/// <summary>
	/// Running hint coroutine, kept so it can be stopped.
	/// </summary>
	private Coroutine tutorialCoroutine;
}
}
