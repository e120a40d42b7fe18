/*
 * Keeps active only the model whose index equals the owner's LevelAbility level, and refreshes
 * this on activation and on each change. A level outside the array's range hides every model.
 */
using CerealDevelopment.UnitFramework;
using UnityEngine;

namespace GameWorld.Characters
{
    public class LevelModelAbility : Ability<Character>
    {
        public GameObject[] models;
        private LevelAbility levelAbility;
        protected override void OnActivated()
        {
            this.levelAbility = Owner.GetAbility<LevelAbility>();

            this.OnChanged(this.levelAbility);
            // Unsubscribing first keeps repeated activations from attaching the handler twice.
            this.levelAbility.Changed -= this.OnChanged;
            this.levelAbility.Changed += this.OnChanged;
        }

        private void OnChanged(LevelAbility obj)
        {
            for (int i = 0; i < this.models.Length; i++)
            {
                this.models[i].SetActive(i == this.levelAbility.Level);
            }
        }
    }

}
