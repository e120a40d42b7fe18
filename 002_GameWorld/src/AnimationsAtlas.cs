/*
 * Holds an animation atlas asset: animator and material lists plus raw half-float texture bytes,
 * which Load turns into a runtime texture and, optionally, a render texture copy. The texture
 * fields are not serialized, so Load must run before they are read.
 */
using System;
using System.Collections.Generic;
using GameWorld.Characters;
using UnityEngine;

[CreateAssetMenu(fileName = "Atlas", menuName = "Create Animation Atlas", order = 0)]
public class AnimationsAtlas:ScriptableObject
{
    public List<AnimatorAbility> animators;
    public List<Material> materials;

    public int atlasSize;

    [NonSerialized]
    public Texture2D atlas;
    [NonSerialized]
    public RenderTexture renderTextureAtlas;
    
    public TextAsset atlasBin;

    [SerializeField]
    private bool useRenderTexture;

    public bool UseRenderTexture
    {
        get => this.useRenderTexture;
        set => this.useRenderTexture = value;
    }

    public bool bake = false;

    public void Load()
    {
        atlas = new Texture2D(atlasSize, atlasSize, TextureFormat.RGBAHalf, false);
        // The byte count of atlasBin must match a square RGBAHalf image of atlasSize at eight
        // bytes per pixel, so an atlasSize of 512 needs 2,097,152 bytes.
        atlas.LoadRawTextureData(atlasBin.bytes);
        atlas.Apply(false);

        if (UseRenderTexture)
        {
            renderTextureAtlas = new RenderTexture(atlasSize, atlasSize, 0, RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.Linear);
            Graphics.Blit(atlas, renderTextureAtlas);
        }
    }
    
    public class BakeTexture
    {
        public int vertices;
        public int height;
        public Texture2D texture;
        public List<CharacterAnimation> animations = new List<CharacterAnimation>();
        public RectInt atlasRect;
    }
}
