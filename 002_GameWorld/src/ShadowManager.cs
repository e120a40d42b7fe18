/*
 * Sends the disabled camera's output into a 1024x1024 texture with a 16-bit depth buffer, and
 * shows that texture through the projector material.
 */
using DG.Tweening;
using UnityEngine;

public class ShadowManager : MonoBehaviour {
    public Camera camera;
    public Projector projector;
    public Material projectorMaterial;
    RenderTexture renderTexture;

    void Awake() {
        camera.enabled = false;
        renderTexture = new RenderTexture(1024, 1024, 16);
        camera.targetTexture = renderTexture;
        projectorMaterial.mainTexture = renderTexture;
    }

    public RenderTexture GetRenderTexture() {
        return renderTexture;
    }
}
