using System;
using System.Collections.Specialized;
using System.Configuration;

namespace MapiAdminTest
{
    /// <summary>
    /// Holds the appSettings of the configuration file, read once by Initialize.
    /// </summary>
    public class SettingsManager
    {
        private static SettingsManager instance;
        private NameValueCollection settings;

        private SettingsManager(NameValueCollection settings)
        {
            this.settings = settings;
        }

        public static SettingsManager Instance
        {
            get { return instance; }
        }

        public static void Initialize()
        {
            instance = new SettingsManager(new NameValueCollection(ConfigurationManager.AppSettings));
        }

        /// <summary>
        /// An unset key gives string.Empty, so callers can use the value without a null check.
        /// </summary>
        public string this[SettingType type]
        {
            get
            {
                string value = this.settings[type.ToString()];
                return value == null ? string.Empty : value;
            }
        }

        /// <summary>
        /// Returns defaultValue when the key is unset or does not hold true or false.
        /// </summary>
        public bool GetSettingBool(SettingType type, bool defaultValue)
        {
            bool value;
            return bool.TryParse(this[type], out value) ? value : defaultValue;
        }
    }
}
