using DG.Tweening;
using UnityEngine;

public class ShadowManager : MonoBehaviour {
    public Camera camera;
    public Projector projector;
    public Material projectorMaterial;
    RenderTexture renderTexture;

    void Awake() {
        camera.enabled = false;
    }

    public RenderTexture GetRenderTexture() {
        return renderTexture;
    }
}
