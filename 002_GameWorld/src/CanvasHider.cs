/*
 * Each click flips the listed canvases together between hidden and shown, driven by one shared
 * flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class CanvasHider : MonoBehaviour
{
    [SerializeField] public List<Canvas> canvases;

    private bool isHidden = false;

    public void OnClick()
    {
        for (int i = 0; i < canvases.Count; i++)
        {
            canvases[i].enabled = isHidden;
        }

        isHidden = !isHidden;
    }
}
