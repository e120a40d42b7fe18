using System.Runtime.CompilerServices;
using CerealDevelopment.LifetimeManagement;
using UnityEngine;

namespace GameWorld
{
/// <summary>
/// Per-object bobbing settings, read by FloatAnimationSystem.
/// </summary>
public class FloatAnimation : LifetimeMonoBehaviour
{
	protected override void Construct()
	{
	}

	/// <summary>
	/// Per-axis phase offsets and amplitudes of the bob.
	/// </summary>
	public global::UnityEngine.Vector3 offsets;
	public global::UnityEngine.Vector3 amplitude;
}
}
