/*
 * Tab presenter that can switch its tab into or out of full screen.
 */
namespace Telviren.Recorder.Frontend.Interfaces
{
	public interface ITabPresenter
	{
		void ToggleFullScreen();
	}
}
