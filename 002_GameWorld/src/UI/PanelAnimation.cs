using CerealDevelopment.TimeManagement;
using CerealDevelopment.UnitFramework;
using Packages.UIController;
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
                initialRotation = rectTransform.localRotation;
            }
            Reveal();
        }

        protected override void OnDeactivated()
        {
            // Only a fully shown panel starts hiding; a panel still revealing is left as it is.
            if (state == PanelState.Enabled)
                Hide();
        }

        protected override void OnDisable()
        {
            // Disabling puts the panel back at its rest point and resets the state, so the next
            // activation records the position again and reveals anew.
            if (state != PanelState.Disabled)
                rectTransform.anchoredPosition = initialPosition;
            state = PanelState.Disabled;
        }

        public void Reveal()
        {
            // Only a disabled panel starts out at its onOpen side; a hiding one turns back.
            if (state == PanelState.Disabled)
                rectTransform.anchoredPosition = Away(Owner.onOpen);
            state = PanelState.Revealing;
        }

        public void Hide()
        {
            state = PanelState.Hiding;
        }
    }
}
