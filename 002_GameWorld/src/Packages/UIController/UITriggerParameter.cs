/*
 * Asset holding a trigger name. Trigger calls GoTo on the first current-state panel whose
 * triggerName matches, and does nothing when any step is null.
 */
using UnityEngine;

namespace Packages.UIController
{
    [CreateAssetMenu(fileName = "Components/State/Trigger Parameter", menuName = "Components/State/Trigger Parameter")]
    public class UITriggerParameter : ScriptableObject
    {
        public string parameterName;

        public void Trigger()
        {
            (UIStateController.Instance?.CurrentState?.uiPanels?.Find(panel => panel.triggerName == parameterName))?.GoTo(parameterName);
        }
    }
}
