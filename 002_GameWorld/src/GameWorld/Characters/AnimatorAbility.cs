/*
 * Keeps a list of animation requests from different setters and plays the one with the highest
 * priority on the owner character. It plays either by writing texture-atlas slice values into the
 * mesh renderer's shader properties or by playing a clip on Animation and Animator components.
 * Public SetAnimation and RemoveAnimation edit the request list and then pick the winner again,
 * and the per-frame passive update expires timed requests. The winner is recorded even while the
 * ability is inactive and is applied on activation. Initialize must run before any request is
 * applied, since it caches the renderer, components and shader IDs.
 */
using System;
using System.Runtime;
using System.Collections.Generic;
using UnityEngine;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;

namespace GameWorld.Characters
{
    public class AnimatorAbility : Ability<Character>, IPassiveAbility
    {
        public enum AnimatorType
        {
            TextureSlice,
            
            UnityAnimation
        }

        public AnimationData CurrentAnimation
        {
            get { return this.currentAnimation; }
        }

        /// <summary>
        /// Finds the playback components and the shader property IDs.
        /// </summary>
        public void ForceInitialize()
        {
            // Passing true includes inactive children, so components under disabled objects are
            // found too.
            this.meshRenderer = this.Owner.GetComponentInChildren<MeshRenderer>(true);
            this.animationComponent = this.Owner.GetComponentInChildren<Animation>(true);
            this.animator = this.Owner.GetComponentInChildren<Animator>(true);
            // Property IDs are looked up once here, so each texture slice update writes by integer
            // ID.
            this.blendPropertyID = Shader.PropertyToID("_Blend");
            this.animationFramesPropertyID = Shader.PropertyToID("_AnimationFrames");
            this.animationOffsetPropertyID = Shader.PropertyToID("_AnimationOffset");
            this.animationLengthPropertyID = Shader.PropertyToID("_AnimationLength");
            this.vertexOffsetPropertyID = Shader.PropertyToID("_VertexOffset");
        }

        protected override void Construct()
        {
            // The list is created here and only cleared in Dispose, so the same list object lasts
            // as long as the ability.
            this.animationDatas = new List<AnimationData>();
        }

        protected override void Initialize()
        {
            this.ForceInitialize();
        }

        protected override void Dispose()
        {
            this.animationDatas.Clear();
            // With the current request dropped, a later activation plays nothing until a new
            // request arrives.
            this.currentAnimation = null;
        }

        /// <summary>
        /// Plays what was requested while the ability was inactive.
        /// </summary>
        protected override void OnActivated()
        {
            // Passing false skips the IsActive check; a null current request plays nothing.
            this.SetAnimation(this.currentAnimation, false);
        }

        /// <summary>
        /// Requests with a duration run out; forceSetAnimation plays the current one again.
        /// </summary>
        void IPassiveAbility.PassiveUpdate()
        {
            // RemoveAll both counts down and prunes: each request with a non-negative duration
            // loses the frame's deltaTime and is dropped once it reaches zero or less, while
            // negative durations (the default -1) never expire. Example: 0.5 with 0.2 s frames
            // goes 0.3, 0.1, -0.1 and is removed on the third update. A new pick happens only if
            // something was removed or a forced reapply is pending.
            if (this.animationDatas.RemoveAll(data => data.duration >= 0f && (data.duration -= Time.deltaTime) <= 0f) > 0 || this.forceSetAnimation)
            {
                this.UpdateCurrentAnimation();
            }
        }

        public void SetAnimation(UnityEngine.Object setter, CharacterAnimationType animationType, float priority, float duration = -1f)
        {
            // Only the first configured animation of the type is used; an unconfigured type makes
            // the request do nothing.
            CharacterAnimation animation = this.animations.Find(item => item.type == animationType);
            if (animation == null)
            {
                return;
            }
            // A repeated request from the same setter for the same animation replaces the old one,
            // so its priority and duration are reset and it moves to the end of the list, which
            // wins ties.
            this.animationDatas.RemoveAll(data => data.setterID == setter.GetInstanceID() && data.animationID == animation.GetInstanceID());
            this.animationDatas.Add(new AnimationData
            {
                setter = setter,
                setterID = setter.GetInstanceID(),
                animation = animation,
                animationID = animation.GetInstanceID(),
                priority = priority,
                duration = duration
            });
            this.UpdateCurrentAnimation();
        }

        public void RemoveAnimation(UnityEngine.Object setter, CharacterAnimationType animationType)
        {
            // Matches by animation type rather than instance ID, and removes nothing if the setter
            // has no such request; the new pick still runs.
            this.animationDatas.RemoveAll(data => data.setterID == setter.GetInstanceID() && data.animation.type == animationType);
            this.UpdateCurrentAnimation();
        }

        /// <summary>
        /// The highest priority wins; of equal ones, the latest request.
        /// </summary>
        private void UpdateCurrentAnimation()
        {
            AnimationData highest = null;
            foreach (AnimationData data in this.animationDatas)
            {
                // With >=, a later entry of equal priority overwrites an earlier one; an empty
                // list leaves highest null.
                if (highest == null || data.priority >= highest.priority)
                {
                    highest = data;
                }
            }
            // When the winner is unchanged nothing is replayed, unless forceSetAnimation is set.
            if (highest != this.currentAnimation || this.forceSetAnimation)
            {
                this.SetAnimation(highest);
            }
        }

        private void SetAnimation(AnimationData animation, bool checkIsActive = true)
        {
            // Stored before the checks, so a null or inactive case still records the choice for
            // OnActivated.
            this.currentAnimation = animation;
            if (animation == null || checkIsActive && !this.IsActive)
            {
                return;
            }
            // The force flag is cleared only when something is actually applied.
            this.forceSetAnimation = false;
            if (this.animatorType == AnimatorType.TextureSlice)
            {
                this.SetTextureSlice(animation);
            }
            else
            {
                this.SetUnityAnimation(animation);
            }
        }

        private void SetUnityAnimation(AnimationData animation)
        {
            if (this.animationComponent != null)
            {
                // Both components, when present, play the clip by its name, so each must know the
                // clip under that name.
                this.animationComponent.Play(animation.animation.clip.name);
            }
            if (this.animator != null)
            {
                this.animator.Play(animation.animation.clip.name);
            }
        }

        /// <summary>
        /// The shader plays the slice's atlas frames over its duration; blend is 1 for a looping slice.
        /// </summary>
        private void SetTextureSlice(AnimationData animation)
        {
            CharacterAnimation.AnimationTextureSlice slice = animation.animation.slice;
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            // Reading the existing block first keeps other per-renderer properties already set on
            // it.
            this.meshRenderer.GetPropertyBlock(block);
            block.SetFloat(this.blendPropertyID, slice.loop ? 1f : 0f);
            // Frame count is end minus start: start 8 and end 16 give 8 frames played from offset
            // 8.
            block.SetFloat(this.animationFramesPropertyID, slice.atlasEndFrame - slice.atlasStartFrame);
            block.SetFloat(this.animationOffsetPropertyID, slice.atlasStartFrame);
            block.SetFloat(this.animationLengthPropertyID, slice.duration);
            block.SetFloat(this.vertexOffsetPropertyID, slice.atlasVertexOffset);
            this.meshRenderer.SetPropertyBlock(block);
        }
        
        /// <summary>
        /// One request: who asked, which animation, its priority and its remaining duration in
        /// seconds, negative meaning until removed. Matching compares the cached instance IDs.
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

        /// <summary>
        /// Selects the texture slice or the clip path in SetAnimation.
        /// </summary>
        public AnimatorType animatorType;
        
        [NonSerialized]
        public MeshRenderer meshRenderer;
        
        [NonSerialized]
        public Animation animationComponent;
        
        [NonSerialized]
        public Animator animator;
    
        /// <summary>
        /// Configured animations, searched by type in SetAnimation.
        /// </summary>
        public List<CharacterAnimation> animations;

        /// <summary>
        /// Requests in the order they were added or last renewed.
        /// </summary>
        private List<AnimationData> animationDatas;

        private AnimationData currentAnimation;

        private int blendPropertyID;

        private int animationFramesPropertyID;

        private int animationOffsetPropertyID;

        private int animationLengthPropertyID;

        private int vertexOffsetPropertyID;

        /// <summary>
        /// Hidden from the inspector. Set, it makes the current animation be applied again.
        /// </summary>
        [HideInInspector]
        public bool forceSetAnimation;
    }
}
