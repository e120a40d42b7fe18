// Stand-in for DOTween (DG.Tweening): the tween types and the one shortcut the game calls, DOFade on
// a CanvasGroup, which runs linearly on the engine's frame loop.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        /// <summary>Set when the tween has reached its end or its target was destroyed.</summary>
        internal bool completed;
    }

    public class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
    }

    public static class DOTweenModuleUI
    {
        /// <summary>
        /// Moves target.alpha linearly to endValue over duration seconds of Time.deltaTime, from the
        /// frame after the call; the start value is the alpha at that first step. Stops early when the
        /// target is destroyed. Several tweens on one target all run, the last to step winning.
        /// </summary>
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            var tween = new Tweener();
            int createdFrame = Time.frameCount;
            bool started = false;
            float startValue = 0f, elapsed = 0f;
            EngineLoop.AddTicker(() =>
            {
                if (target == null)
                {
                    tween.completed = true;
                    return false;
                }
                if (Time.frameCount <= createdFrame)
                    return true;
                if (!started)
                {
                    started = true;
                    startValue = target.alpha;
                }
                elapsed += Time.deltaTime;
                if (duration <= 0f || elapsed >= duration)
                {
                    target.alpha = endValue;
                    tween.completed = true;
                    return false;
                }
                target.alpha = startValue + (endValue - startValue) * (elapsed / duration);
                return true;
            });
            return tween;
        }
    }
}
