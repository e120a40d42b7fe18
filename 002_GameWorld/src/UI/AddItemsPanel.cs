/*
 * Shows a flying icon whenever something is collected. It hooks the Collected events of each
 * ICollectAbility and CrateAbility reported to it over their lifetime, and each event starts a
 * coroutine that spawns the item or badge prefab under this panel, moves it in screen space from
 * the collection point toward the menu screen, and then destroys it.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using GameWorld.Islands;
using GameWorld.Items;
using UnityEngine;

namespace UI
{
    public class AddItemsPanel : LifetimeMonoBehaviour,
        ILifetimePerceiver<ICollectAbility>,
        ILifetimePerceiver<CrateAbility>
    {
        public CanvasGroup iconPrefab;
        public CanvasGroup badgePrefab;


        /// <summary>
        /// This subscription is undone in OnDisposed, so a disposed ability no longer triggers
        /// icons.
        /// </summary>
        void ILifetimePerceiver<ICollectAbility>.OnInitialized(ICollectAbility initialized)
        {
            initialized.Collected += OnCollected;
        }

        void ILifetimePerceiver<ICollectAbility>.OnDisposed(ICollectAbility disposed)
        {
            disposed.Collected -= OnCollected;
        }

        void OnCollected(ICollectAbility source, ItemContainer income)
        {
            StartCoroutine(SpawnIconCoroutine(income.sourcePoint, 7, iconPrefab));
        }

        System.Collections.IEnumerator SpawnIconCoroutine(Transform point, int count, CanvasGroup prefab)
        {
            CanvasGroup icon = Instantiate(prefab, transform);
            icon.transform.localScale = prefab.transform.localScale;
            var cam = Camera.main;
            // The source point is projected to screen coordinates; without a source point, the
            // panel's own position is used as the start.
            var start = cam.WorldToScreenPoint(point == null ? transform.position : point.position);
            var end = Per.Opening.MenuFactory.instance.screen.GetComponent<RectTransform>().position;
            var amp = Vector3.Normalize(end + Vector3.one * Random.Range(-100, 100) - start) * 100;
            
            var currenttime = 0f;
            while (currenttime < 1)
            {
                icon.transform.position = (1f - currenttime) * ((1 - currenttime) * start + currenttime * (start + amp)) 
                    + currenttime * ((1 - currenttime) * (start - amp) + currenttime * end);
                yield return null;
                // currenttime grows by twice the frame time, so the flight lasts about half a
                // second; the icon is placed before each frame wait and destroyed once the loop
                // ends.
                currenttime += 2 * Time.deltaTime;
            }
            Destroy(icon.gameObject);
        }


        void ILifetimePerceiver<CrateAbility>.OnInitialized(CrateAbility initialized)
        {
            initialized.Collected += OnCrateCollected;
        }

        void ILifetimePerceiver<CrateAbility>.OnDisposed(CrateAbility disposed)
        {
            disposed.Collected -= OnCrateCollected;
        }

        void OnCrateCollected(CrateAbility obj)
        {
            StartCoroutine(SpawnIconCoroutine(obj.sourcePoint, 7, badgePrefab));
        }
    }
}
