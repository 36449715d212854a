/*
 * Typed access to settings stored per user through ApplicationSettingsBase. A single synchronized
 * instance is shared through Default. Each property reads and writes its own key in the base
 * indexer and falls back to its attribute default: an empty string, or 0 for the offset. Changes
 * are kept across runs only after Save is called on the instance.
 */
namespace Telviren.Tools.PositionFixer.Properties {
    /// <summary>
    /// The user's choices, kept between runs.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        /// <summary>
        /// Created once by the static initializer; Synchronized makes the shared instance safe for
        /// access from several threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>
        /// User-scoped values can be changed at run time and are stored separately for each user.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedAlgorithm {
            get {
                return ((string)(this["SelectedAlgorithm"]));
            }
            set {
                this["SelectedAlgorithm"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedPath {
            get {
                return ((string)(this["SelectedPath"]));
            }
            set {
                this["SelectedPath"] = value;
            }
        }

        /// <summary>
        /// The string default "0" is converted to a decimal, so the unboxing cast in the getter
        /// succeeds before any value is saved.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public decimal SelectedOffset {
            get {
                return ((decimal)(this["SelectedOffset"]));
            }
            set {
                this["SelectedOffset"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string posTimeZoneComboBoxValue {
            get {
                return ((string)(this["posTimeZoneComboBoxValue"]));
            }
            set {
                this["posTimeZoneComboBoxValue"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string framesTimeZoneComboBoxValue {
            get {
                return ((string)(this["framesTimeZoneComboBoxValue"]));
            }
            set {
                this["framesTimeZoneComboBoxValue"] = value;
            }
        }
    }
}
