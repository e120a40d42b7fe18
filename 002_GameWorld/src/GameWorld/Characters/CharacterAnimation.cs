/*
 * An asset, creatable from the editor menu, that pairs an animation type and clip with a texture
 * slice: frame range, duration, loop flag, atlas frame bounds and a vertex offset.
 */
using System;
using UnityEngine;

namespace GameWorld.Characters
{
    [CreateAssetMenu]
    public class CharacterAnimation : ScriptableObject, IUnityObject
    {
        public CharacterAnimationType type;
        public AnimationTextureSlice slice;
        public AnimationClip clip;

        [Serializable]
        public struct AnimationTextureSlice
        {
            public float startFrame;
            public float endFrame;
            public float duration;
            public bool loop;
            public float atlasStartFrame;
            public float atlasEndFrame;
            public float atlasVertexOffset;
        }
    }

}
