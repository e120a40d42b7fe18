/*
 * Holds data for a Button on the same object, which RequireComponent adds if absent: the panel to
 * open and the controller, both hidden in the inspector, plus a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Packages.UIController
{
	[RequireComponent(typeof(Button))]
	public class UIPanelButton : MonoBehaviour
	{
		[HideInInspector]
		public string openPanelName;

		[HideInInspector]
		public Button button;

		[HideInInspector]
		public UIStateController uiStateController;

		private bool isActive;

		public bool lockAutoActivate;

		public AudioClip onClickSFX;
	}
}
