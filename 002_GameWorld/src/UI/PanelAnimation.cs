using CerealDevelopment.TimeManagement;
using CerealDevelopment.UnitFramework;
using UnityEngine;

namespace UI
{
    public partial class PanelAnimation : Ability<UIPanel>, IUpdatable
    {
        public enum PanelState
        {
            Disabled,
            Revealing,
            Enabled,
            Hiding
        }
        
        public PanelState state;

        Vector3 initialPosition;
        RectTransform rectTransform;

        protected override void Construct()
        {
            Context.Updator.AddUpdatable(this);
            rectTransform = GetComponent<RectTransform>();
        }

        protected override void OnActivated()
        {
            // The rest position is captured only from Disabled, so a reactivation during a hide
            // keeps the original rest point.
            if (state == PanelState.Disabled)
            {
                initialPosition = rectTransform.anchoredPosition;
                Reveal();

            }
        }

        protected override void OnDeactivated()
        {
            // Only a fully shown panel starts hiding; a panel still revealing is left as it is.
            if (state == PanelState.Enabled)
                Hide();
        }

        protected override void OnDisable()
        {
            // Disabling resets the state so the next activation records the position again and
            // reveals anew.
            state = PanelState.Disabled;
        }

        public void Reveal()
        {
            state = PanelState.Revealing;
        }

        public void Hide()
        {
            state = PanelState.Hiding;
        }
    }
}
