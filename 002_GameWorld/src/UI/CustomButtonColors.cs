/*
 * Tints a set of images with their active color while the component is enabled and with their
 * inactive color while it is disabled, each image keeping its own pair of colors.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using GameWorld.Islands;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class CustomButtonColors : LifetimeMonoBehaviour
    {
        public ImageSetup[] setups;
        private Coroutine currentCoroutine;

        [System.Serializable]
        public class ImageSetup
        {
            public Image image;
            public Color activeColor;
            public Color unactiveColor;
        }

        protected override void Enable()
        {
            SetActive();
        }

        protected override void Disable()
        {
            SetUnactive();
        }

        void SetActive()
        {
            foreach (var setup in setups)
                setup.image.color = setup.activeColor;
        }

        void SetUnactive()
        {
            foreach (var setup in setups)
                setup.image.color = setup.unactiveColor;
        }
    }
}
