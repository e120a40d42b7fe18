/*
 * Animator state behaviour carrying a panel name and trigger names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Packages.UIController
{
	public class UINode : StateMachineBehaviour
	{
		public string panelName;

		public List<string> dontResetTriggersList;
	}
}
