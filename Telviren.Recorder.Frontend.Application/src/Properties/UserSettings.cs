/*
 * Gives typed access to per-user values that the settings base class stores by string key, through
 * one shared instance returned by Default. Each property reads and writes the base indexer under a
 * key equal to its own name. The attributes make every value user-scoped and supply the default
 * that is used until a value has been saved.
 */
namespace Telviren.Recorder.Frontend.Application.Properties
{
	/// <summary>
	/// Per-user control settings (sensitivity, inversion, flip), kept in the user's configuration.
	/// </summary>
	internal sealed class UserSettings : global::System.Configuration.ApplicationSettingsBase, Telviren.Recorder.Frontend.Interfaces.IUserSettings
	{
		/// <summary>
		/// Synchronized wraps the new instance so that its values can be read and written from
		/// several threads.
		/// </summary>
		private static UserSettings defaultInstance = ((UserSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new UserSettings())));

		public static UserSettings Default
		{
			get { return defaultInstance; }
		}

		/// <summary>
		/// The default string "1" is converted to double; the getter's cast works only because the
		/// setting's type is the property's type.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("1")]
		public double SensitivityX
		{
			// The key must equal the property's name, as the base class registers each setting
			// under its property name.
			get { return ((double)(this["SensitivityX"])); }
			set { this["SensitivityX"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("1")]
		public double SensitivityY
		{
			get { return ((double)(this["SensitivityY"])); }
			set { this["SensitivityY"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("1")]
		public double SensitivityZoom
		{
			get { return ((double)(this["SensitivityZoom"])); }
			set { this["SensitivityZoom"] = value; }
		}

		/// <summary>
		/// The default "False" is converted to bool false.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool InvertX
		{
			get { return ((bool)(this["InvertX"])); }
			set { this["InvertX"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool InvertY
		{
			get { return ((bool)(this["InvertY"])); }
			set { this["InvertY"] = value; }
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool Flip
		{
			get { return ((bool)(this["Flip"])); }
			set { this["Flip"] = value; }
		}
	}
}
