using System.Windows.Forms;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Grabbers
{
    /// <summary>
    /// The Grabbers tab's bar in the main screen's button area; it holds no buttons of its own.
    /// </summary>
    public class GrabbersTabButtonBar : UserControl
    {
        public GrabbersTabButtonBar(IApplication application)
        {
        }
    }
}
