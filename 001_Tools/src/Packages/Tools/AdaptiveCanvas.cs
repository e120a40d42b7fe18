using UnityEngine;

namespace Packages.Tools {
    /// <summary>
    /// Canvas drawn through the CanvasCamera; it is listed in ApplicationCore.canvasObjects while
    /// it exists, and binds itself when it wakes, whether the CanvasCamera woke before or after it.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class AdaptiveCanvas : MonoBehaviour {
        private ApplicationCore.CanvasObject canvasObject;

        private void Awake() {
            canvasObject = new ApplicationCore.CanvasObject { cachedAdaptiveCanvas = this };
            ApplicationCore.canvasObjects.Add(canvasObject);
            ResetCamera();
        }

        private void OnDestroy() {
            ApplicationCore.canvasObjects.Remove(canvasObject);
        }

        /// <summary>
        /// Rebinds the canvas to the camera of the scene's CanvasCamera.
        /// </summary>
        public void ResetCamera() {
            var canvasCamera = CanvasCamera.Instance;
            GetComponent<Canvas>().worldCamera = canvasCamera != null ? canvasCamera.GetComponent<Camera>() : null;
        }
    }
}
