using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public static class UIExtensions
{
	public static void SetActive(this CanvasGroup canvasGroup, bool active)
	{
		// blocksRaycasts is not changed, so a hidden group can still catch clicks.
		canvasGroup.alpha = active ? 1 : 0;
		canvasGroup.interactable = active;
	}
	
	public static RenderTexture SetupRenderTexture(this RawImage rawImage, Camera camera)
	{
		if (camera.targetTexture != null)
		{
			// The previous target is released before it is replaced.
			camera.targetTexture.Release();
		}

		// sizeDelta is truncated to whole pixels and matches the drawn size only for non-stretched
		// anchors. The depth buffer is 24 bits.
		camera.targetTexture = new RenderTexture((int) rawImage.rectTransform.sizeDelta.x, (int) rawImage.rectTransform.sizeDelta.y, 24);
		rawImage.texture = camera.targetTexture;

		return camera.targetTexture;
	}
}
