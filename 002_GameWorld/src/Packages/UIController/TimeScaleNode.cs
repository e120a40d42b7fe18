/*
 * Animator state behaviour whose TimeScale reports its serialized timeScale field.
 */
using UnityEngine;

namespace Packages.UIController
{
	public class TimeScaleNode : StateMachineBehaviour, ITimeScaleModifier
	{
		public float timeScale;

		public float TimeScale
		{
			get
			{
				return timeScale;
			}
		}
	}
}
