/*
 * Component that adds no fields or methods to MonoBehaviour.
 */
using UnityEngine;

namespace KillerAssassin.Analytics
{
	public class FacebookWrapper : MonoBehaviour
	{
	}
}
