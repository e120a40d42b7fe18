/*
 * A screen-space progress bar for one BuildAbility. It is registered with the context updater
 * while enabled, and each update repositions it above the ability and copies BuildProgress into
 * the fill.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using GameWorld.Characters;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class BuildProgressView : LifetimeMonoBehaviour, IUpdatable, IUnityComponent
    {
        public Image fillImage;
        public BuildAbility buildAbility;

        Camera camera;

        protected override void Initialize() 
        {
            camera = Camera.main;
        }

        protected override void Enable()
        {
            Context.Updator.AddUpdatable(this);
        }

        protected override void Disable()
        {
            Context.Updator.RemoveUpdatable(this);
        }

        void IUpdatable.OnUpdate()
        {
            // Once the ability is gone, the bar destroys itself.
            if (buildAbility == null) 
            {
                Destroy(gameObject);
                return; 
            }
            // Aims at a point eight world units above the ability, then lifts the bar 130 pixels
            // higher in screen space.
            transform.position = camera.WorldToScreenPoint(buildAbility.transform.position
                + Vector3.up * 8) + Vector3.up * 130;
            fillImage.fillAmount = buildAbility.BuildProgress;

            // A finished build hides the bar instead of destroying it.
            if (buildAbility.BuildProgress >= 1)
            { 
                gameObject.SetActive(false);
            }
        }

        int IUnityComponent.GetInstanceID()
        {
            return GetInstanceID();
        }
    }
}
