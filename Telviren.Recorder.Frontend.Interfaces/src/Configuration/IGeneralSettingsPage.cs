/*
 * Settings page for the recorder address; the port is a ushort, so 0 to 65535.
 */
namespace Telviren.Recorder.Frontend.Interfaces.Configuration
{
	public interface IGeneralSettingsPage : ISettingsPage
	{
		string RecorderHost { get; set; }
		ushort RecorderPort { get; set; }
	}
}
