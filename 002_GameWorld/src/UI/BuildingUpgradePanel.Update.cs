using CerealDevelopment.TimeManagement;

namespace UI
{
    public partial class BuildingUpgradePanel
    {
        /// <summary>
        /// Shows the upgrade button only while the building can be upgraded, the other one otherwise.
        /// </summary>
        void IUpdatable.OnUpdate()
        {
            if (setup == null)
                return;
            activeButton.SetActive(setup.CanUpgrade);
            unactiveButton.SetActive(!setup.CanUpgrade);
        }
    }
}
