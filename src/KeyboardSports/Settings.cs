/*
 * Holds game options as a lazily created singleton reached through Instance. The first access
 * builds it. With useConfigFile on and the file present, fields are read from the file as JSON.
 * Otherwise defaults are used and, when useConfigFile is on, written out as indented JSON. With
 * useConfigFile false as declared, every run uses the defaults.
 */
using System.IO;
using UnityEngine;

namespace KeyboardSports
{
    [System.Serializable]
    public class Settings
    {

        public static string configFile = "ks_config.ini";

        public bool showGameUrl;
        public bool enableLeds;
        public bool userEditorKeyboard;
        public bool disableCalibration;
        public bool inactiveRestart;
        public int restartLevelIndex;
        public bool deletePlayerPrefsOnKeyboardLoad;
        public bool enableKeypressParticles;
        public bool landInLivingroom;

        public bool startMusicInSplash = true;
        /// <summary>
        /// Seconds without a key press before InactiveRestart reloads restartLevelIndex.
        /// </summary>
        public int restartTime = 45;
        public bool menuAlways = true;
        public bool cutAtNoEscape = true;
        public bool hideNewsletter = true;

        private static Settings instance;

        private static bool useConfigFile = false;

        public static Settings Instance
        {
            get
            {
                if (instance == null)
                {
                    CreateInstance();
                }
                return instance;
            }
        }

        private static void CreateInstance()
        {
            // The file sits next to the data folder, one level above Application.dataPath.
            var configFile = Application.dataPath + "/../" + Settings.configFile;

            if (Settings.useConfigFile && System.IO.File.Exists(configFile))
            {
                // read from file
                using (var configReader = new StreamReader(configFile))
                {
                    instance = JsonUtility.FromJson<Settings>(configReader.ReadToEnd());
                }
            }
            else
            {
                // create default settings. leave them and return
                Debug.Log("Couln't find config file, will create one with default values at " + configFile);
                instance = new Settings();

                if (Settings.useConfigFile)
                {
                    // write to file
                    var configAsText = JsonUtility.ToJson(instance, true);
                    // Writing the defaults makes the file exist, so the next run's first access
                    // reads it instead.
                    using (var configWriter = new StreamWriter(configFile))
                    {
                        configWriter.Write(configAsText);
                    }
                }
            }
        }
    }
}
