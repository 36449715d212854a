/*
 * Borderless, topmost, maximized form that shows a tab's control on a chosen screen and lets
 * Escape ask the tab's presenter to toggle full screen.
 */
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Core.Utilities;

namespace Telviren.Recorder.Frontend.Core.Controls
{
    public partial class FullScreenForm : Form
    {
        private ITab _tab;

        public FullScreenForm(ITab tab, Screen screenToShowOn)
        {
            _tab = tab;

            // A manual start position keeps the location that MoveWithinBounds sets, so the
            // designer's Maximized state applies to that screen.
            StartPosition = FormStartPosition.Manual;
            ControlUtilities.MoveWithinBounds(this, screenToShowOn.Bounds);

            InitializeComponent();

            Controls.Add(tab.TabControl);
            tab.TabControl.Dock = DockStyle.Fill;

            TopMost = true;
        }

        /// <summary>
        /// KeyPreview, set in the designer, sends keys here even while the hosted control has
        /// focus. Presenters that do not implement ITabPresenter ignore Escape.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                var tabPresenter = _tab.View.Presenter as ITabPresenter;
                if (tabPresenter != null)
                {
                    tabPresenter.ToggleFullScreen();
                }
            }
        }
    }
}
