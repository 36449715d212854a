using System.Windows.Forms;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Actions
{
    /// <summary>
    /// The Actions tab's bar in the main screen's button area; it holds no buttons of its own.
    /// </summary>
    public class ActionsTabButtonBar : UserControl
    {
        public ActionsTabButtonBar(IApplication application)
        {
        }
    }
}
