/*
 * Main-screen presenter that can connect to a given address and port.
 */
namespace Telviren.Recorder.Frontend.Interfaces
{
	public interface IMainScreenPresenter : IPresenter
	{
		void Connect(string address, int port);
	}
}
