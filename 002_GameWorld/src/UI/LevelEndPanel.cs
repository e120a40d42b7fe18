/*
 * End-of-level panel that starts hidden, then on Show reveals either its win or its lose objects
 * and animates the badge reward through a coroutine run by the updator.
 */
using System.Collections.Generic;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public partial class LevelEndPanel : LifetimeMonoBehaviour
    {
        public List<GameObject> winObjects;
        public List<GameObject> loseObjects;
        public Text rewardText;

        CanvasGroup canvasGroup;
        Coroutine animationCoroutine;

        protected override void Initialize()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            gameObject.SetActive(false);
        }

        public void Show(bool isWin, int badgesReward)
        {
            foreach (var obj in winObjects)
                obj.SetActive(isWin);
            
            foreach (var obj in loseObjects)
                obj.SetActive(!isWin);

            gameObject.SetActive(true);

            rewardText.text = "";

            if (animationCoroutine != null)
                Context.Updator.StopCoroutine(animationCoroutine);

            animationCoroutine = Context.Updator.StartCoroutine(ShowCoroutine(badgesReward));
        }
    }
}
