namespace SaveManagement {
    using System;
    using System.IO;
    using UnityEngine;

    /// <summary>
    /// Data saved as JSON under the application's data path and the save name; it keeps its
    /// defaults until a save is found.
    /// </summary>
    [Serializable]
    public abstract class Savable<T> where T : new() {
        protected T data = new T();

        public abstract string GetSaveName();

        /// <summary>
        /// Loads the save when there is one.
        /// </summary>
        public bool WasSaveFound() {
            var path = Application.dataPath + this.GetSaveName();
            if(!File.Exists(path)) {
                return false;
            }

            this.data = JsonUtility.FromJson<T>(File.ReadAllText(path));
            return true;
        }
    }
}
