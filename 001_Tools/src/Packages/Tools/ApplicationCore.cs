using System.Collections.Generic;
using UnityEngine;

namespace Packages.Tools {
    /// <summary>
    /// Application-wide state: the current screen size and the canvases that follow the
    /// CanvasCamera.
    /// </summary>
    public class ApplicationCore {
        public struct ScreenSize {
            public int width;
            public int height;
        }

        public class CanvasObject {
            public AdaptiveCanvas cachedAdaptiveCanvas;
        }

        public static readonly ApplicationCore current = new ApplicationCore();

        public static readonly List<CanvasObject> canvasObjects = new List<CanvasObject>();

        public ScreenSize screenSize => new ScreenSize { width = Screen.width, height = Screen.height };
    }
}
