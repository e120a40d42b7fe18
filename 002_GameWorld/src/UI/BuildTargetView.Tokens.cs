using CerealDevelopment.TimeManagement;
using GameWorld.Characters;

namespace UI
{
    public partial class BuildTargetView
    {
        /// <summary>
        /// Receives the tokens paid for the part; its filter holds the part's required input.
        /// </summary>
        public InventoryAbility tokenSlot;

        /// <summary>
        /// Tokens shown on the view, moved into the slot when the view is clicked.
        /// </summary>
        public InventoryAbility token;

        /// <summary>
        /// The button is usable, and coloured as active, only while the tokens hold the price in
        /// the part's required input.
        /// </summary>
        void IUpdatable.OnUpdate()
        {
            buildButton.interactable = token.GetCount(buildPart.Owner.inputItem) >= buildPart.currentLevel.price;
            customButtonColors.enabled = buildButton.interactable;
        }
    }
}
