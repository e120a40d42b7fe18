using System;
using System.Collections;
using CerealDevelopment.UnitFramework;
using GameWorld.Items;
using UnityEngine;
using CerealDevelopment.TimeManagement;

namespace GameWorld.Characters
{
    public class ItemResourceAbility : Ability<Character>
    {
        public event Action<ItemResourceAbility> Collected;

        public ItemContainer item;
        public GameObject model;
        public bool IsCollected { get; private set; }
        
        public bool MarkedAsTarget { get; private set; }
        public AnimationCurve targetedAnimation;
        public Color selectedColor;
        private Coroutine markTargetedCoroutine;

        /// <summary>
        /// A resource that leaves the world stops its pulse.
        /// </summary>
        protected override void Dispose()
        {
            base.Dispose();
            UnmarkTargeted();
        }

        /// <summary>
        /// Marks the resource collected, hands the item into the collector's inventory, raises
        /// Collected and removes the resource from the world, so it is collected once; the item is
        /// handed back too.
        /// </summary>
        public ItemContainer Collect(Character collector)
        {
            IsCollected = true;
            for (int i = 0; i < this.item.count; i++)
                collector.inventory.Add(this.item.item);
            Collected?.Invoke(this);
            Destroy(Owner.gameObject);
            return this.item;
        }

        internal void MarkTargeted()
        {
            MarkedAsTarget = true;
            // Stopping the previous pulse first keeps only one coroutine writing to these
            // renderers; calling this again restarts the animation from time zero.
            if(this.markTargetedCoroutine!=null)
            {
                Context.Updator.StopCoroutine(markTargetedCoroutine);
            }
            // The coroutine runs on the shared updator, so it keeps running even if this ability's
            // own object is disabled.
            this.markTargetedCoroutine = Context.Updator.StartCoroutine(MarkTargetedCoroutine());
        }

        /// <summary>
        /// Ends the pulse that MarkTargeted started.
        /// </summary>
        internal void UnmarkTargeted()
        {
            MarkedAsTarget = false;
            if (this.markTargetedCoroutine != null)
                Context.Updator.StopCoroutine(markTargetedCoroutine);
        }

        private IEnumerator MarkTargetedCoroutine()
        {
            Renderer[] renderers = this.model.GetComponentsInChildren<Renderer>();
            MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();
            int isUnder = Shader.PropertyToID("_IsUnder");
            int dethColor = Shader.PropertyToID("_DethColor");

            float currentTime = 0;
            // The loop never ends by itself; the pulse stops only when this coroutine is stopped
            // from outside.
            while (true)
            {
                currentTime += Time.deltaTime;
                // Wraps elapsed time into one pass of the curve and normalises it to 0..1, e.g.
                // with a 2 second curve, 3.5 s gives 1.5 / 2 = 0.75.
                float value = Mathf.Repeat(currentTime, targetedAnimation.length) / targetedAnimation.length;
                float animationValue = targetedAnimation.Evaluate(value);
                for (int i = 0; i < renderers.Length; i++)
                {
                    // Reading the existing block first keeps any other per-renderer properties
                    // already set on it.
                    renderers[i].GetPropertyBlock(propertyBlock);
                    // Halves the curve value, so a curve peaking at 1 drives this property to at
                    // most 0.5.
                    propertyBlock.SetFloat(isUnder, animationValue * 0.5f);
                    propertyBlock.SetColor(dethColor,Color.Lerp(Color.white,selectedColor,animationValue));
                    renderers[i].SetPropertyBlock(propertyBlock);
                }
                yield return null;
            }
        }
    }

}
