/*
 * Publishes a directional light's shadow map to shaders. A command buffer that runs after the
 * light's shadow pass binds the map globally, and disabling the component detaches and releases
 * that buffer.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace StylizedWaterShader
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class StylizedWaterShadowCaster : MonoBehaviour
    {
        private CommandBuffer cmd;
        public Light dirLight;

        private void OnEnable() 
        {
            if (dirLight == null) { enabled = false; return; }

            GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;

            cmd = new CommandBuffer();
            cmd.name = "StylizedWater ShadowMap";
            // At AfterShadowMap the active render target is the light's shadow map, so that
            // texture is what gets bound.
            cmd.SetGlobalTexture("_StylizedWaterShadowMap", new RenderTargetIdentifier(BuiltinRenderTextureType.CurrentActive));
            cmd.SetGlobalMatrix("_StylizedWaterCameraToWorld", dirLight.transform.localToWorldMatrix);
            dirLight.AddCommandBuffer(LightEvent.AfterShadowMap, cmd);
        }
        private void OnDisable()
        {
            if (cmd != null)
            {
                dirLight.RemoveCommandBuffer(LightEvent.AfterShadowMap, cmd);
                cmd.Release();
                // Clearing cmd keeps a second disable from removing the buffer again.
                cmd = null;
            }
        }
    }
}
