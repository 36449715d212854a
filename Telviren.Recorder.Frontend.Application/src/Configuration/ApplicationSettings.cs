using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using Telviren.Recorder.Frontend.Application.Properties;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Application.Configuration
{
	/// <summary>
	/// The frontend's settings: string values from the appSettings of the configuration file named
	/// with -c (else the program's own .config), the settings pages of the exported components and
	/// the user settings.
	/// </summary>
	[Export(typeof(ISettings))]
	public class ApplicationSettings : ISettings
	{
		private readonly System.Configuration.Configuration _configuration;
		private readonly List<ISettingsComponent> _components;

		[ImportingConstructor]
		public ApplicationSettings(Options options, [ImportMany] IEnumerable<ISettingsComponent> components)
		{
			_configuration = string.IsNullOrEmpty(options.ConfigurationFile)
				? ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None)
				: ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = Path.GetFullPath(options.ConfigurationFile) }, ConfigurationUserLevel.None);
			_components = components.OrderBy(x => x.Order).ThenBy(x => x.Namespace).ToList();
		}

		public string this[string name]
		{
			get
			{
				var entry = _configuration.AppSettings.Settings[name];
				return entry != null ? entry.Value : null;
			}
			set
			{
				_configuration.AppSettings.Settings.Remove(name);
				_configuration.AppSettings.Settings.Add(name, value);
			}
		}

		public bool TryGet<T>(string key, out T result)
		{
			result = default(T);
			string value = this[key];
			if (value == null)
			{
				return false;
			}

			try
			{
				result = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.InvariantCulture, value);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public T GetOrDefault<T>(string key, T defaultValue)
		{
			T result;
			return TryGet(key, out result) ? result : defaultValue;
		}

		public IUserSettings UserSettings
		{
			get { return Properties.UserSettings.Default; }
		}

		public IEnumerable<ISettingsComponent> Components
		{
			get { return _components; }
		}

		public TPage GetPage<TPage>() where TPage : ISettingsPage
		{
			return _components.Select(x => x.Page).OfType<TPage>().FirstOrDefault();
		}

		public DirectoryInfo DataDirectory
		{
			get
			{
				var directory = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Telviren", "Recorder Frontend"));
				directory.Create();
				return directory;
			}
		}

		/// <summary>
		/// Saves the string values and every page.
		/// </summary>
		public void Save()
		{
			_configuration.Save(ConfigurationSaveMode.Modified);
			foreach (var page in _components.Select(x => x.Page).Distinct())
			{
				// Mono writes a string setting that still holds its default value as an empty
				// string; set each value again, so that it is written as it is (on the property value
				// itself: a page may cancel setting a value to the one it holds).
				var applicationSettings = page as ApplicationSettingsBase;
				if (applicationSettings != null)
				{
					foreach (SettingsProperty property in applicationSettings.Properties)
					{
						var value = applicationSettings[property.Name];
						applicationSettings.PropertyValues[property.Name].PropertyValue = value;
					}
				}
				page.Save();
			}
		}
	}
}
