/*
 * Ends a level by fading the upgrades canvas for about one second of frame time and then loading
 * the "Game" scene in single mode. EndGame and NextLevel each start their coroutine at most once,
 * because the stored handle is never cleared.
 */
namespace Gameplay.Meta {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using CerealDevelopment.TimeManagement;
    using CerealDevelopment.UnitFramework;
    using DG.Tweening;
    using GameWorld.Characters;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class EndGameAbility : Ability<MetaGameplay> {
        public CanvasGroup upgradesCanvas;
        public GameObject loadingPanel;
        public List<GameObject> disableObjects;

        private Coroutine endGameCoroutine;
        private Coroutine nextLevelCoroutine;

        public void EndGame() {
            if(this.endGameCoroutine != null) {
                return;
            }

            this.endGameCoroutine = this.StartCoroutine(this.EndGameCoroutine());
        }

        public void NextLevel() {
            if(this.nextLevelCoroutine != null) {
                return;
            }

            this.nextLevelCoroutine = this.StartCoroutine(this.LoadNextLevelCoroutine());
        }

        private IEnumerator LoadNextLevelCoroutine() {
            var operation = SceneManager.LoadSceneAsync("Game", LoadSceneMode.Single);
            // Polls once per fixed update until the async load finishes; single mode unloads the
            // current scene.
            while(!operation.isDone) {
                yield return new WaitForFixedUpdate();
            }
        }

        private IEnumerator EndGameCoroutine() {
            var timer = 0f;
            // The timer grows by Time.deltaTime after each end of frame, so at 60 fps the loop
            // runs about 60 times before moving to the next level.
            while(timer < 1f) {
                this.upgradesCanvas.DOFade(timer, this.upgradesCanvas.alpha);
                yield return new WaitForEndOfFrame();
                timer += Time.deltaTime;
            }

            this.NextLevel();
        }
    }
}
