/*
 * Data-free asset type that CreateAssetMenu lets the editor create.
 */
using UnityEngine;

namespace Packages.UIController
{
	[CreateAssetMenu]
	public class UICanvasType : ScriptableObject
	{
	}
}
