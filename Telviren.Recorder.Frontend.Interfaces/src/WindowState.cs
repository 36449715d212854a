/*
 * Initial window state, numbered 0 to 2, where Fullscreen is distinct from Maximized.
 */
namespace Telviren.Recorder.Frontend.Interfaces
{
	public enum WindowState
	{
		Normal = 0,
		Maximized = 1,
		Fullscreen = 2
	}
}
