namespace Gameplay {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class SceneLoader : MonoBehaviour {
        /// <summary>
        /// Start runs as a coroutine, so this waits one second of scaled time and then ends without
        /// doing anything else.
        /// </summary>
        private IEnumerator Start() {
            yield return new WaitForSeconds(1);
        }
    }
}
