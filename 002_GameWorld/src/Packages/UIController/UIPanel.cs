using System;
using System.Collections;
using System.Collections.Generic;
using CerealDevelopment.TimeManagement;
using CerealDevelopment.UnitFramework;
using DG.Tweening;
using UnityEngine;

namespace Packages.UIController
{
	/// <summary>
	/// State starts as Undefined, so it differs from both IsOpen and IsClosed until the panel is
	/// first opened or closed.
	/// </summary>
	public class UIPanel : Unit<UIPanel>, IInitializableUI
	{
		public enum State
		{
			Undefined = 0,
			IsOpen = 1,
			IsClosed = 2
		}

		public enum AnimationType
		{
			None = 0,
			Left = 1,
			Right = 2,
			Top = 3,
			Down = 4,
			Middle = 5
		}

		public List<IRevealAnimator> revealAnimators;

		public List<IHideAnimator> hideAnimators;

		private List<IRevealAnimator> awaitRevealAnimators;

		private List<IHideAnimator> awaitHideAnimators;

		public State state;

		public bool registerInStack;

		public bool isAdditive;

		public bool hidePrevious;

		public List<UIPanel> hidePanels;

		public bool canvasEnable;

		private RectTransform rect;

		public bool lockSibling;

		public bool useAlpha;

		public float animationTime;

		public AnimationType onOpen;

		public AnimationType onClose;

		public UIPanel parent;

		public RectTransform canvasRect;

		public bool rebuildLayoutOnEnable;

		private Sequence animationSequence;

		private Coroutine animationCoroutine;

		public event Action<UIPanel> Revealed;

		public event Action<UIPanel> Closed;

		public string triggerName;

		public UICanvasType canvasType;

		public Transform contents;

		/// <summary>
		/// Activates the panel and its abilities and stops a close still under way.
		/// </summary>
		public void Show()
		{
			if (animationCoroutine != null)
				Context.Updator.StopCoroutine(animationCoroutine);
			state = State.IsOpen;
			gameObject.SetActive(true);
			ActivateRestricted<IAbilityBase>();
			Revealed?.Invoke(this);
		}

		/// <summary>
		/// Deactivates the abilities, so they can animate a hide, and after animationTime
		/// deactivates the panel and raises Closed.
		/// </summary>
		public void Close()
		{
			if (animationCoroutine != null)
				Context.Updator.StopCoroutine(animationCoroutine);
			state = State.IsClosed;
			DeactivateRestricted<IAbilityBase>();
			animationCoroutine = Context.Updator.StartCoroutine(CloseCoroutine());
		}

		IEnumerator CloseCoroutine()
		{
			yield return new WaitForSeconds(animationTime);
			gameObject.SetActive(false);
			Closed?.Invoke(this);
		}

		/// <summary>
		/// Plays the animator state named by the trigger.
		/// </summary>
		public void GoTo(string trigger)
		{
			GetComponent<Animator>().Play(trigger);
		}

		/// <summary>
		/// The order is the panel's sibling index, so a higher order is drawn later, on top.
		/// </summary>
		public void SetOrder(string order)
		{
			transform.SetSiblingIndex(int.Parse(order));
		}
	}
}
