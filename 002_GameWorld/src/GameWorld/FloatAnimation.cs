/*
 * Per-object settings read each frame by FloatAnimationSystem: a phase offset and a swing
 * amplitude for each axis.
 */
using System.Runtime.CompilerServices;
using CerealDevelopment.LifetimeManagement;
using UnityEngine;

namespace GameWorld
{
public class FloatAnimation : LifetimeMonoBehaviour
{
	protected override void Construct()
	{
	}

	public Vector3 offsets;
	public Vector3 amplitude;
}
}
