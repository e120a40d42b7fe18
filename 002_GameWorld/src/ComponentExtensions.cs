/*
 * Shows or hides a component's whole GameObject, not just the component.
 */
using UnityEngine;

public static class ComponentExtensions
{
	public static void SetObjectActive(this Component target, bool activate)
	{
		target.gameObject.SetActive(activate);
	}
}
