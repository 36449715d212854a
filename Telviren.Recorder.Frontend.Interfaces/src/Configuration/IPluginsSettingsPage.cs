/*
 * Settings page naming, as a StringCollection, the tabs the application should load.
 */
using System.Collections.Specialized;

namespace Telviren.Recorder.Frontend.Interfaces.Configuration
{
	public interface IPluginsSettingsPage : ISettingsPage
	{
		StringCollection TabsToLoad { get; set; }
	}
}
