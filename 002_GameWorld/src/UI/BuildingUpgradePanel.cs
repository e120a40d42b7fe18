/*
 * Displays one building's name and current level details and offers an upgrade button. SetBuilding
 * stores the setup and shows either the active or the inactive button object, depending on whether
 * the setup can upgrade. The click listener is added on enable and removed on disable, so it is
 * never registered twice.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using GameWorld.Islands;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public partial class BuildingUpgradePanel : LifetimeMonoBehaviour, IUpdatable
    {
        public Text nameText;
        public Text descriptionText;
        public Text priceText;

        public Image iconImage;

        public GameObject activeButton;
        public GameObject unactiveButton;
        public Button upgradeButton;

        BuildingSetup setup;

        public void SetBuilding(BuildingSetup setup)
        {
            if (setup == null)
                return;

            this.setup = setup;

            if (setup.EnabledLevel != null)
            {
                priceText.text = setup.EnabledLevel.price.ToString();
                descriptionText.text = setup.EnabledLevel.description;
                iconImage.sprite = setup.EnabledLevel.icon;
            }

            nameText.text = setup.name;

            activeButton.SetActive(setup.CanUpgrade);
            unactiveButton.SetActive(!setup.CanUpgrade);
        }

        void OnUpgradeClicked()
        {
            if (setup.CanUpgrade)
                setup.Upgrade();
        }

        protected override void Enable()
        {
            upgradeButton.onClick.AddListener(OnUpgradeClicked);
        }

        protected override void Disable()
        {
            upgradeButton.onClick.RemoveListener(OnUpgradeClicked);
        }
    }
}
