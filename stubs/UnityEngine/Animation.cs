// Stand-in for the engine's animation types (AnimationClip, Animation, Animator): they record what
// is played and the parameters set; no curves are evaluated and no pose changes.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>In seconds. The engine derives it from the clip's curves; the stand-in has none, so it is set.</summary>
        [field: SerializeField]
        public float length { get; set; }

        [field: SerializeField]
        public float frameRate { get; set; } = 60f;

        /// <summary>The stand-in clip has no curves, so sampling leaves the object's pose as it is.</summary>
        public void SampleAnimation(GameObject go, float time)
        {
        }
    }

    public class Animation : Behaviour
    {
        private string playing;

        /// <summary>Starts the named animation, which then plays until another is started.</summary>
        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private string currentState;

        /// <summary>Switches to the named state at once (the engine switches at its next update).</summary>
        public void Play(string stateName) => currentState = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(currentState);

        public void SetBool(string name, bool value) => bools[name] = value;

        public void SetInteger(string name, int value) => integers[name] = value;

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0f;
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName) => this.stateName = stateName;

        /// <summary>True for the state's name, alone or after its layer ("Base Layer.Jump").</summary>
        public bool IsName(string name) => stateName != null && (name == stateName || name == "Base Layer." + stateName);
    }
}
