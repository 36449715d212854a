/*
 * Settings page for the main window's layout, covering the button bar, where and in what state the
 * window starts, and an initial layout file path.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Interfaces.Configuration
{
	public interface ILayoutSettingsPage : ISettingsPage
	{
		int LayoutButtonHeight { get; set; }
		int LayoutButtonWidth { get; set; }
		bool ShowButtonBar { get; set; }
		Point LayoutInitialScreenPosition { get; set; }
		/// <summary>
		/// Has only a getter, unlike the settable start position, so callers cannot assign a screen
		/// here.
		/// </summary>
		Screen InitialScreen { get; }
		WindowState LayoutInitialWindowState { get; set; }
		string InitialLayoutConfigurationPath { get; set; }
	}
}
