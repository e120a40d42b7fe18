/*
 * Renders every enabled camera into one shared render texture whose size is the application's
 * screen size times a scale factor. In play mode Awake registers the component for updates and
 * builds the texture; each update rebuilds it when the screen size no longer matches the stored
 * one, and SetScale rebuilds at once. A rebuild releases and destroys the old texture, points the
 * cameras at the new one, makes it the active render texture and asks each listed canvas to reset
 * its camera.
 */
using CerealDevelopment.TimeManagement;
using System.Collections.Generic;
using UnityEngine;

namespace Packages.Tools {
    /// <summary>
    /// class that handles rendering of all Canvas objects that have AdaptiveCanvas script connected to this Camera (only one CanvasCamera per scene) 
    /// </summary>
    public class CanvasCamera : MonoBehaviour, IUpdatable {
        private static CanvasCamera _instance;

        [SerializeField]
        private RenderTextureFormat format = RenderTextureFormat.ARGBHalf;

        [SerializeField]
        private float scale = 1.0f;
        [SerializeField]
        private float targetDPI = 120.0f;

        [SerializeField]
        private int antialiasing = 4;

        [SerializeField]
        private List<Camera> connectedCameras = new List<Camera>();

        private RenderTexture renderTexture;
        private Vector2Int screenSize;

        public static CanvasCamera Instance
        {
            get
            {
                if(_instance == null) {
                    // Cached after the first successful search; while no instance exists this
                    // returns null and searches again on every access.
                    _instance = GameObject.FindObjectOfType<CanvasCamera>();
                }

                return _instance;
            }
        }

        private void Awake() {
            if(Application.isPlaying) {
                Context.Updator.AddUpdatable(this);
                SetupRenderTexture();
            }
        }

        private void OnEnable() {
            RenderTexture.active = this.renderTexture;
        }

        private void OnDisable() {
            RenderTexture.active = null;
        }

        private void SetupRenderTexture() {
            // Example: a 1920x1080 screen with scale 0.5 gives a 960x540 texture.
            int w = Mathf.RoundToInt(ApplicationCore.current.screenSize.width * scale);
            int h = Mathf.RoundToInt(ApplicationCore.current.screenSize.height * scale);

            if(renderTexture != null) {
                renderTexture.Release();
                Destroy(renderTexture);
            }

            renderTexture = new RenderTexture(w, h, 16, format, RenderTextureReadWrite.Linear) {
                vrUsage = VRTextureUsage.None,
                antiAliasing = antialiasing
            };
            // Stores the unscaled size so OnUpdate compares against the screen and not the
            // texture.
            screenSize.x = ApplicationCore.current.screenSize.width;
            screenSize.y = ApplicationCore.current.screenSize.height;

            for(int i = 0; i < Camera.allCamerasCount; i++) {
                Camera c = Camera.allCameras[i];
                c.targetTexture = renderTexture;

            }
            // Reuses OnEnable to make the new texture RenderTexture.active in place of the one
            // just destroyed.
            OnEnable();

            foreach(var item in ApplicationCore.canvasObjects) {
                item.cachedAdaptiveCanvas.ResetCamera();
            }
        }

        public float GetScale() {
            return scale;
        }

        internal void SetScale(float v) {
            scale = v;

            SetupRenderTexture();
        }

        void IUpdatable.OnUpdate() {
            // Only a screen-size change triggers a rebuild here; scale changes go through
            // SetScale.
            if(screenSize.x != ApplicationCore.current.screenSize.width || screenSize.y != ApplicationCore.current.screenSize.height) {
                SetupRenderTexture();
            }
        }

        int IUpdatable.GetUpdateOrder() {
            return int.MaxValue;
        }
    }
}
