/*
 * Settings page for the live-streams tab, covering rendering, statistics display, the Hsf path,
 * full-screen start-up and placement, and sensitivity editing.
 */
using System.Drawing;
using System.Windows.Forms;
using Telviren.SDK.Interfaces;

namespace Telviren.Recorder.Frontend.Interfaces.Configuration
{
	public interface ILiveStreamsSettingsPage : ISettingsPage
	{
		RenderMode TabsLiveStreamsRenderMode { get; set; }
		bool TabsLiveStreamsDisplayStatistics { get; set; }
		string TabsLiveStreamsHsfPath { get; set; }
		bool TabsLiveStreamsFullScreenStartup { get; set; }
		Point TabsLiveStreamsFullScreenScreenPosition { get; set; }
		bool TabsLiveStreamsEnableSensitivityEditing { get; set; }
		/// <summary>
		/// Has only a getter, while the matching full-screen position is settable.
		/// </summary>
		Screen TabsLiveStreamsFullScreenScreen { get; }
	}
}
