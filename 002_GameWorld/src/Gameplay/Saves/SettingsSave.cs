namespace Gameplay.Saves {
    using System;
    using SaveManagement;

    [Serializable]
    public class SettingsSave : Savable<SettingsSave.SettingsData> {
        /// <summary>
        /// Used as the save name, so changing it leaves earlier settings behind under the old name.
        /// </summary>
        private const string SettingsDataPath = "/settings";

        public SettingsData GetSave() {
            return base.data;
        }

        public override string GetSaveName() {
            return SettingsDataPath;
        }

        [Serializable]
        public class SettingsData {
            /// <summary>
            /// Both sounds default to on when no save has set them.
            /// </summary>
            public bool music = true;
            public bool sfx = true;
        }
    }
}
