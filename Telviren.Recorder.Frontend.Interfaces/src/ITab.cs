/*
 * Tab with a header, main and bottom-bar controls, a view, and a settable factory.
 */
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Interfaces
{
	public interface ITab
	{
		string Header { get; }
		Control TabControl { get; }
		Control BottomBarControl { get; }
		IView View { get; }
		ITabFactory Factory { get; set; }
	}
}
