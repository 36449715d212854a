/*
 * Completion of DiscoverDevicesAsync; it carries no devices, only completion fields.
 */
namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface IDiscoverDevicesCompletedEventArgs : IAsyncCompletedEventArgs
	{
	}
}
