/*
 * Shows a tutorial hint over a resource marker after a delay, up to maxShowCount times. UnityList
 * keeps the marker list, and its Added and Removed events hook each marker's click. A click stops
 * the running hint. PassiveUpdate counts down only while no hint runs and markers exist, then
 * starts a coroutine that tracks the first marker.
 */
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
public class ResourceTutorialAbility : Ability<GameCycle>, IPassiveAbility
{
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
		// The first hint waits firstShowDelay; later hints wait showDelay.
		showTimer = firstShowDelay;
		this.UList(out resources);
		resources.Added += OnInitialized;
		resources.Removed += OnDisposed;
		resources.MaintainWithDependents();
	}

	protected override void Dispose()
	{
		// Unhooks clicks from markers still in the list when the ability is disposed.
		foreach (var resource in resources)
			OnDisposed(resource);
	}

	private void OnInitialized(CollectResourceClickHandler initialized)
	{
		initialized.GetComponent<PointerClickReceiver>().Clicked += OnClicked;
	}

	private void OnDisposed(CollectResourceClickHandler disposed)
	{
		disposed.GetComponent<PointerClickReceiver>().Clicked -= OnClicked;
	}

	/// <summary>
	/// A click on a resource ends the hint shown, and the next one waits showDelay.
	/// </summary>
	private void OnClicked(PointerClickReceiver obj)
	{
		if (tutorialCoroutine == null)
			return;
		StopCoroutine(tutorialCoroutine);
		tutorialCoroutine = null;
		gameTutorialPanel.gameObject.SetActive(false);
	}

	void IPassiveAbility.PassiveUpdate()
	{
		// The timer pauses while a hint shows, after maxShowCount hints, or when there are no
		// markers.
		if (tutorialCoroutine != null || ShownCount >= maxShowCount || resources.Count == 0)
			return;
		showTimer -= Time.deltaTime;
		if (showTimer > 0)
			return;
		showTimer = showDelay;
		// The count rises as each hint starts, so a maxShowCount of 3 allows three hints in total.
		ShownCount++;
		tutorialCoroutine = StartCoroutine(TutorialCoroutine(resources[0]));
	}

	/// <summary>
	/// Shows the panel with its finger kept on the resource's screen point until the hint ends.
	/// </summary>
	private IEnumerator TutorialCoroutine(CollectResourceClickHandler target)
	{
		gameTutorialPanel.gameObject.SetActive(true);
		// Runs until OnClicked stops it; the loop never ends by itself.
		while (true)
		{
			// Re-projects every frame so the finger follows the resource as the camera moves.
			gameTutorialPanel.SetPosition(Camera.main.WorldToScreenPoint(target.transform.position));
			yield return null;
		}
	}

	public GameTutorialPanel gameTutorialPanel;
	private int shownCount;
	public int maxShowCount;
	public float firstShowDelay;
	public float showDelay;
	private float showTimer;
	private UnityList<CollectResourceClickHandler> resources;
	private Coroutine tutorialCoroutine;
}
}
