namespace Gameplay {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class SceneLoader : MonoBehaviour {
        /// <summary>
        /// Start runs as a coroutine, so this waits one second of scaled time and then loads the
        /// "Game" scene.
        /// </summary>
        private IEnumerator Start() {
            yield return new WaitForSeconds(1);
            SceneManager.LoadSceneAsync("Game", LoadSceneMode.Single);
        }
    }
}
