/*
 * Tutorial overlay holding references to framing rectangles and a finger pointer; it joins the
 * updator while enabled and leaves it when disabled.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using GameWorld.Islands;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public partial class GameTutorialPanel : LifetimeMonoBehaviour, ILateUpdatable
    {
        public RectTransform center;
        public RectTransform left;
        public RectTransform right;
        public RectTransform top;
        public RectTransform bottom;
        public RectTransform finger;

        CanvasScaler canvasScaler;

        protected override void Construct()
        {
            
        }

        protected override void Enable()
        {
            Context.Updator.AddUpdatable(this);
        }

        protected override void Disable()
        {
            Context.Updator.RemoveUpdatable(this);
        }

        internal void SetPosition(Vector3 position)
        {
            finger.position = position;
        }
    }
}
