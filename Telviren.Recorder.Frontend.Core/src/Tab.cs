/*
 * Tab holds what a tab is shown with: tab control, bottom-bar control, header, view and the
 * factory that made it. Tab<T> fills these from one control that is both a Control and an IView,
 * using it as both TabControl and View.
 */
using Telviren.Recorder.Frontend.Interfaces;
using System.Windows.Forms;


namespace Telviren.Recorder.Frontend.Core
{
    public abstract class Tab : ITab
    {
        public Control BottomBarControl { get; set; }
        public Control TabControl { get; set; }
        public string Header { get; set; }
        public IView View { get; protected set; }
        public ITabFactory Factory { get; set; }
    }

    public class Tab<T> : Tab, ITab where T : Control, IView
    {
        public Tab(string header, T tabControl)
        {
            TabControl = tabControl;
            Header = header;
            View = tabControl;
        }

        public Tab(string header, T tabControl, Control bottomBarControl)
        {
            TabControl = tabControl;
            Header = header;
            BottomBarControl = bottomBarControl;
            View = tabControl;
        }
    }
}
