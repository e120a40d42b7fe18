using System;
using System.Runtime;
using System.Collections.Generic;
using UnityEngine;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;

namespace GameWorld.Characters
{
    /// <summary>
    /// Character ability that picks which CharacterAnimation is shown when several setters request
    /// one, weighing each request by its priority.
    /// </summary>
    public class AnimatorAbility : Ability<Character>
    {
        /// <summary>
        /// Selects the playback path: sliced frames on the mesh material, or the engine's
        /// Animation/Animator components.
        /// </summary>
        public enum AnimatorType
        {
            TextureSlice,
            
            UnityAnimation
        }

        public AnimatorAbility.AnimationData CurrentAnimation
        {
            get { return default(AnimatorAbility.AnimationData); }
        }

        public void ForceInitialize()
        {
        }

        protected override void Construct()
        {
        }

        protected override void Initialize()
        {
        }

        protected override void Dispose()
        {
        }

        protected override void OnActivated()
        {
        }

        /// <summary>
        /// A duration of -1 is the default when the caller passes none, so it marks a request with
        /// no set length.
        /// </summary>
        public void SetAnimation(UnityEngine.Object setter, CharacterAnimationType animationType, float priority, float duration = -1f)
        {
        }

        /// <summary>
        /// Takes the same setter and animation type that were passed to SetAnimation.
        /// </summary>
        public void RemoveAnimation(UnityEngine.Object setter, CharacterAnimationType animationType)
        {
        }

        private void SetAnimation(AnimatorAbility.AnimationData animation, bool checkIsActive = true)
        {
        }

        private void SetUnityAnimation(AnimatorAbility.AnimationData animation)
        {
        }

        private void SetTextureSlice(AnimatorAbility.AnimationData animation)
        {
        }
        
        /// <summary>
        /// One pending request. The integer IDs sit beside the object references they belong to.
        /// </summary>
        [Serializable]
        public class AnimationData
        {
            public UnityEngine.Object setter;

            public int setterID;

            public CharacterAnimation animation;

            public int animationID;

            public float priority;

            public float duration;
        }

        public AnimatorType animatorType;
        
        /// <summary>
        /// NonSerialized, so these component references are not saved with the asset and must be
        /// assigned at runtime.
        /// </summary>
        [NonSerialized]
        public MeshRenderer meshRenderer;
        
        [NonSerialized]
        public Animation animationComponent;
        
        [NonSerialized]
        public Animator animator;
    
        public List<CharacterAnimation> animations;

        private List<AnimatorAbility.AnimationData> animationDatas;

        private AnimatorAbility.AnimationData currentAnimation;

        /// <summary>
        /// Cached shader property IDs for the texture-slice material properties.
        /// </summary>
        private int blendPropertyID;

        private int animationFramesPropertyID;

        private int animationOffsetPropertyID;

        private int animationLengthPropertyID;

        private int vertexOffsetPropertyID;

        /// <summary>
        /// Hidden from the inspector. The field name suggests it forces an animation to be applied
        /// again.
        /// </summary>
        [HideInInspector]
        public bool forceSetAnimation;
    }
}
