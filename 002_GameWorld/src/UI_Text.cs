using UnityEngine;

/// <summary>
/// Text element of the UI; TextComponentsCleaner switches them off.
/// </summary>
public class UI_Text : MonoBehaviour
{
}
