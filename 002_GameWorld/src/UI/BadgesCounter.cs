/*
 * Keeps a Text label showing the BadgesCount of one BadgesAbility, and refreshes it on every
 * Changed event between Initialize and Dispose.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using Gameplay.Meta;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class BadgesCounter : LifetimeMonoBehaviour
    {
        public BadgesAbility badges;

        public Text text;

        protected override void Initialize()
        {
            // The label is drawn once before subscribing, so it is correct before the first change
            // arrives.
            UpdateView();
            badges.Changed += OnChanged;
        }

        protected override void Dispose()
        {
            badges.Changed -= OnChanged;
        }

        void OnChanged(BadgesAbility obj) { UpdateView(); }

        void UpdateView()
        {
            text.text = badges.BadgesCount.ToString();
        }
    }
}
