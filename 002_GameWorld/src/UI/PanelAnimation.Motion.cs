using CerealDevelopment.TimeManagement;
using Packages.UIController;
using UnityEngine;

namespace UI
{
    public partial class PanelAnimation
    {
        Quaternion initialRotation;

        /// <summary>
        /// The rest pose: a disabled panel stands in it, a shown one keeps the pose it was revealed
        /// from.
        /// </summary>
        public Vector3 ShowPosition => state == PanelState.Disabled ? ((RectTransform)transform).anchoredPosition : initialPosition;

        public Quaternion ShowRotation => state == PanelState.Disabled ? transform.localRotation : initialRotation;

        /// <summary>
        /// Places the panel at once, in its anchored position and local rotation, whether or not it
        /// has woken.
        /// </summary>
        public void Move(Vector3 position, Quaternion rotation)
        {
            ((RectTransform)transform).anchoredPosition = position;
            transform.localRotation = rotation;
        }

        /// <summary>
        /// Moves the panel to its rest position while revealing and out to its onClose side while
        /// hiding, a whole way taking the owner's animationTime. A finished hide stays Hiding
        /// until the panel is disabled.
        /// </summary>
        void IUpdatable.OnUpdate()
        {
            if (state != PanelState.Revealing && state != PanelState.Hiding)
                return;
            var away = Away(state == PanelState.Revealing ? Owner.onOpen : Owner.onClose);
            var target = state == PanelState.Revealing ? initialPosition : away;
            var step = Vector3.Distance(initialPosition, away) / Owner.animationTime * Time.deltaTime;
            var position = Vector3.MoveTowards(rectTransform.anchoredPosition, target, step);
            rectTransform.anchoredPosition = position;
            if (state == PanelState.Revealing && position == target)
                state = PanelState.Enabled;
        }

        /// <summary>
        /// The rest position moved by the panel's size toward the side; None and Middle stay at rest.
        /// </summary>
        Vector3 Away(UIPanel.AnimationType side)
        {
            Vector3 size = rectTransform.sizeDelta;
            return initialPosition + side switch
            {
                UIPanel.AnimationType.Left => Vector3.left * size.x,
                UIPanel.AnimationType.Right => Vector3.right * size.x,
                UIPanel.AnimationType.Top => Vector3.up * size.y,
                UIPanel.AnimationType.Down => Vector3.down * size.y,
                _ => Vector3.zero
            };
        }
    }
}
