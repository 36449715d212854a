/*
 * Settings model in which ISettings offers string-keyed values, typed lookups with fallback, user
 * settings, a data directory and typed pages. Each page comes from an ISettingsComponent that
 * orders it, gives it a namespace and builds an ISettingsEditor. Editors move values between their
 * control and a page, and pages report changes and saving and save themselves.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;

namespace Telviren.Recorder.Frontend.Interfaces
{
	public interface ISettings
	{
		string this[string name] { get; set; }
		bool TryGet<T>(string key, out T result);
		T GetOrDefault<T>(string key, T defaultValue);
		IUserSettings UserSettings { get; }
		IEnumerable<ISettingsComponent> Components { get; }
		/// <summary>
		/// Pages are requested by their page interface type, such as IGeneralSettingsPage.
		/// </summary>
		TPage GetPage<TPage>() where TPage : ISettingsPage;
		DirectoryInfo DataDirectory { get; }
		void Save();
	}

	public interface ISettingsComponent
	{
		int Order { get; }
		string Namespace { get; }
		ISettingsPage Page { get; }
		ISettingsEditor CreateEditor(IApplication application);
	}

	public interface ISettingsEditor
	{
		System.Windows.Forms.Control EditorControl { get; }
		/// <summary>
		/// UpdateGUI and PersistControlValues both take the page, so one editor can serve whichever
		/// page instance it is given.
		/// </summary>
		void UpdateGUI(ISettingsPage settings);
		void PersistControlValues(ISettingsPage settings);
	}

	/// <summary>
	/// A settings component whose page is a TPage.
	/// </summary>
	public interface ISettingsComponent<TPage> : ISettingsComponent where TPage : ISettingsPage
	{
	}

	/// <summary>
	/// A settings editor for pages of type TPage.
	/// </summary>
	public interface ISettingsEditor<TPage> : ISettingsEditor where TPage : ISettingsPage
	{
	}

	public interface ISettingsEditorButtonProvider
	{
		IEnumerable<System.Windows.Forms.Button> GetButtons();
	}

	public interface ISettingsPage
	{
		event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// SettingsSavingEventHandler is the System.Configuration delegate also used by
		/// ApplicationSettingsBase.
		/// </summary>
		event SettingsSavingEventHandler SettingsSaving;
		void Save();
	}
}
