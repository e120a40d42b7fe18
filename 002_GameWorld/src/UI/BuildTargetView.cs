/*
 * Shows one purchasable building piece as a button with title, description, price and icon, and
 * reports clicks to listeners. SetBuilding fills the view from the piece that the build part's
 * current level points at. The button listener is wired once in Construct, while registration with
 * the updator follows enable and disable.
 */
using System;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using GameWorld.Characters;
using GameWorld.Islands;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public partial class BuildTargetView : LifetimeMonoBehaviour, IUpdatable
    {
        public event Action<BuildTargetView> Clicked;

        public BuildPartAbility buildPart;

        public Button buildButton;

        public Text priceText;

        public Image icon;

        public Text titleText;

        public Text descriptionText;

        private CustomButtonColors customButtonColors;
        private InventoryAbility inventory;

        protected override void Construct()
        {
            buildButton.onClick.AddListener(OnClick);
            customButtonColors = buildButton.gameObject.AddComponent<CustomButtonColors>();
        }

        protected override void Enable()
        {
            Context.Updator.AddUpdatable(this);
        }

        protected override void Disable()
        {
            Context.Updator.RemoveUpdatable(this);
        }

        void OnClick()
        {
            if (Clicked != null)
                Clicked(this);
        }

        internal void SetBuilding(BuildPartAbility buildPart)
        {
            this.buildPart = buildPart;
            var piece = buildPart[buildPart.currentLevel.buildingPieceToPurchase];

            if (piece != null)
            {
                titleText.text = piece.name;
                descriptionText.text = piece.description;
                priceText.text = buildPart.currentLevel.price.ToString();
                icon.sprite = piece.icon;
                inventory = piece.Find<InventoryAbility>();
            }
        }
    }
}
