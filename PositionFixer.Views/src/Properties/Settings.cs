/*
 * Keeps the project server URL as a per-user setting, read and written by name through the indexer
 * of ApplicationSettingsBase.
 */
namespace PositionFixer.Views.Properties {
    /// <summary>
    /// Where the project server answers (the stand-in's default).
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        /// <summary>
        /// One thread-safe, synchronized instance, shared through Default.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8642")]
        public string ProjectServerUrl {
            get {
                return ((string)(this["ProjectServerUrl"]));
            }
            set {
                this["ProjectServerUrl"] = value;
            }
        }
    }
}
