/*
 * Bounds on how many stream indices a grabber of a plug-in takes.
 */
namespace Telviren.SDK.Recorder.Interfaces
{
	public interface IGrabberStreamIndexConfiguration
	{
		int MinimumStreamIndexCount { get; }

		int MaximumStreamIndexCount { get; }
	}
}
