using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public static class UIExtensions
{
	public static void SetActive(this CanvasGroup canvasGroup, bool active)
	{
		// A hidden group also stops blocking raycasts, so clicks reach the controls beneath it.
		canvasGroup.alpha = active ? 1 : 0;
		canvasGroup.interactable = active;
		canvasGroup.blocksRaycasts = active;
	}
	
	public static RenderTexture SetupRenderTexture(this RawImage rawImage, Camera camera)
	{
		if (camera.targetTexture != null)
		{
			// The previous target is released and destroyed before it is replaced.
			camera.targetTexture.Release();
			Object.Destroy(camera.targetTexture);
		}

		// sizeDelta is truncated to whole pixels and matches the drawn size only for non-stretched
		// anchors. The depth buffer is 24 bits.
		camera.targetTexture = new RenderTexture((int) rawImage.rectTransform.sizeDelta.x, (int) rawImage.rectTransform.sizeDelta.y, 24);
		rawImage.texture = camera.targetTexture;

		return camera.targetTexture;
	}
}
