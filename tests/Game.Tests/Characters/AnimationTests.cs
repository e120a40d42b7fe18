/*
 * Tests character abilities by building a character in a characters group, adding abilities and
 * stepping frames. The tests check which animation request the animator plays, the offset it
 * writes to the renderer and a Unity Animator drive. They also check which model a level shows,
 * and that float animations bob objects around their start and stop once destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using GameWorld;
using GameWorld.Characters;
using UnityEngine;
using Xunit;

namespace Game.Tests.Characters
{
    public class AnimationTests : SceneTest
    {
        /// <summary>
        /// Builds an animation of the given type whose slice starts at atlasStartFrame. Its clip
        /// carries the name that the Unity Animator path is later checked against.
        /// </summary>
        private static CharacterAnimation Animation(CharacterAnimationType type, float atlasStartFrame, string clip)
        {
            var animation = ScriptableObject.CreateInstance<CharacterAnimation>();
            (animation.type, animation.slice.atlasStartFrame, animation.clip) = (type, atlasStartFrame, new AnimationClip { name = clip });
            return animation;
        }

        [Fact]
        public void TheHighestPriorityLiveRequestIsPlayed()
        {
            var idle = ScriptableObject.CreateInstance<CharacterAnimationType>();
            var attack = ScriptableObject.CreateInstance<CharacterAnimationType>();
            var character = AddCharacter(Add<CharactersGroup>(), Vector3.zero);
            var renderer = Add<MeshRenderer>(character);
            var unityAnimator = Add<Animator>(character);
            var animator = Add<AnimatorAbility>(character);
            animator.animations = new List<CharacterAnimation> { Animation(idle, 10f, "Idle"), Animation(attack, 20f, "Attack") };
            var setup = Add<AnimatorParameterSetupAbility>(character);
            (setup.parameterName, setup.type, setup.floatValue) = ("Speed", AnimatorParameterSetupAbility.ParameterType.Float, 2f);
            var block = new MaterialPropertyBlock();
            // Reads back the _AnimationOffset float from the renderer's property block; here it
            // equals the current animation's atlas start frame.
            float Offset()
            {
                renderer.GetPropertyBlock(block);
                return block.GetFloat(Shader.PropertyToID("_AnimationOffset"));
            }
            Frames(1);
            Assert.Equal(2f, unityAnimator.GetFloat("Speed"));
            animator.SetAnimation(character, idle, 0f);
            // Attack, requested second with 1 rather than 0 and a further 0.25, is current at once
            // with offset 20. Three frames later idle is back with offset 10.
            animator.SetAnimation(animator, attack, 1f, 0.25f);
            Assert.Equal((attack, 20f), (animator.CurrentAnimation.animation.type, Offset()));
            Frames(3);
            Assert.Equal((idle, 10f), (animator.CurrentAnimation.animation.type, Offset()));

            animator.animatorType = AnimatorAbility.AnimatorType.UnityAnimation;
            // Switching to Unity animation with forceSetAnimation makes the next frame play the
            // Idle state and clear the flag.
            animator.forceSetAnimation = true;
            Frames(1);
            Assert.True(unityAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle") && !animator.forceSetAnimation);
            // With attack lapsed, removing idle leaves nothing current.
            animator.RemoveAnimation(character, idle);
            Assert.Null(animator.CurrentAnimation);
        }

        [Fact]
        public void TheLevelShowsOnlyItsModel()
        {
            var character = AddCharacter(Add<CharactersGroup>(), Vector3.zero);
            var level = Add<LevelAbility>(character);
            var models = Add<LevelModelAbility>(character);
            models.models = new[] { new GameObject(), new GameObject() };
            var characterLevel = Add<CharacterLevelAbility>(character);
            bool[] Shown() => models.models.Select(m => m.activeSelf).ToArray();
            Frames(1);
            // Level 0 shows only models[0] and level 1 only models[1]. Level 2 has no model, so
            // all are hidden.
            Assert.Equal(new[] { true, false }, Shown());
            level.Level = 1;
            Assert.Equal(new[] { false, true }, Shown());
            level.Level = 2;
            Assert.Equal(new[] { false, false }, Shown());
            CharacterLevelAbility changed = null;
            // Changed hands over the ability itself once Level is set to 3.
            characterLevel.Changed += l => changed = l;
            characterLevel.Level = 3;
            Assert.Equal((3, characterLevel), (characterLevel.Level, changed));
        }

        [Fact]
        public void FloatingObjectsBobAroundTheirStart()
        {
            Add<FloatAnimationSystem>();
            var first = Add<FloatAnimation>();
            var second = Add<FloatAnimation>();
            second.transform.position = new Vector3(1, 2, 3);
            first.amplitude = second.amplitude = new Vector3(0.5f, 0.25f, 0f);
            second.offsets = new Vector3(0f, 1f, 0f);
            Frames(1, 0.5f);
            // After one 0.5 s frame the first object, which has no offsets and starts at zero,
            // sits at its amplitude times sin(0.5) on each axis.
            Assert.Equal(new Vector3(0.5f * Mathf.Sin(0.5f), 0.25f * Mathf.Sin(0.5f), 0), first.transform.position);
            Object.Destroy(first);
            Frames(1, 0.5f);
            // Destroying the component stops its object moving: the position stays the same across
            // a further frame.
            var stopped = first.transform.position;
            Frames(1, 0.5f);
            Assert.Equal(stopped, first.transform.position);
            // At 1.5 s the second object, with offsets (0, 1, 0), bobs about (1, 2, 3). Its x uses
            // sin(1.5), its y uses sin(1.5 + 1), and z has no amplitude.
            Assert.Equal(new Vector3(1 + 0.5f * Mathf.Sin(1.5f), 2 + 0.25f * Mathf.Sin(2.5f), 3), second.transform.position);
        }
    }
}
