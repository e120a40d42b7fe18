/*
 * A UI Graphic that builds no mesh and ignores material and vertex dirtying, so it draws nothing.
 */
using UnityEngine.UI;

namespace Packages.Tools {
    public class NonDrawingGraphic : Graphic {
        public override void SetMaterialDirty() {
        }

        public override void SetVerticesDirty() {
        }

        protected override void OnPopulateMesh(VertexHelper vh) {
        }
    }
}
