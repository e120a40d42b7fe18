/*
 * Saves audio settings under the save name "/settings" and turns the two on/off flags into volume
 * levels.
 */
namespace Gameplay.Saves {
    using System;
    using SaveManagement;

    [Serializable]
    public class SettingsSave : Savable<SettingsSave.SettingsData> {
        private const string SettingsDataPath = "/settings";

        public SettingsData GetSave() {
            return base.data;
        }

        public override string GetSaveName() {
            return SettingsDataPath;
        }

        /// <summary>
        /// Linear volume of each sound: full when on, silent when off.
        /// </summary>
        public float musicVol => base.data.music ? 1f : 0f;
        public float sfxVol => base.data.sfx ? 1f : 0f;

        [Serializable]
        public class SettingsData {
            /// <summary>
            /// Both flags default to true, so fresh data gives a volume of 1 for music and for
            /// effects.
            /// </summary>
            public bool music = true;
            public bool sfx = true;
        }
    }
}
