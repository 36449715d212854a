/*
 * Creates tabs for the application and supplies their header text.
 */
namespace Telviren.Recorder.Frontend.Interfaces
{
	public interface ITabFactory
	{
		string Header { get; }
		ITab CreateTab(IApplication application);
	}
}
