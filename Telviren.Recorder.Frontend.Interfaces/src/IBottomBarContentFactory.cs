/*
 * Builds a control for the bottom bar from the running application.
 */
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Interfaces
{
	public interface IBottomBarContentFactory
	{
		Control CreateContentControl(IApplication application);
	}
}
