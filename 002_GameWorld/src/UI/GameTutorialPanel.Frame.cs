using System.Collections.Generic;
using CerealDevelopment.TimeManagement;
using UnityEngine;

namespace UI
{
    public partial class GameTutorialPanel
    {
        public List<string> monologText;

        /// <summary>
        /// Centers the frame on the finger and lays its siblings left, right, top and bottom edge
        /// to edge around the center, so together they cover everything but the center.
        /// </summary>
        void ILateUpdatable.OnLateUpdate()
        {
            center.position = finger.position;
            Vector3 middle = center.localPosition;
            Vector2 half = center.sizeDelta * 0.5f;
            left.localPosition = middle + Vector3.left * (half.x + left.sizeDelta.x * 0.5f);
            right.localPosition = middle + Vector3.right * (half.x + right.sizeDelta.x * 0.5f);
            top.localPosition = middle + Vector3.up * (half.y + top.sizeDelta.y * 0.5f);
            bottom.localPosition = middle + Vector3.down * (half.y + bottom.sizeDelta.y * 0.5f);
        }
    }
}
