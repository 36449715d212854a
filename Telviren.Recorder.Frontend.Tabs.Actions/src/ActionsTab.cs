/*
 * Shows one fixed-size button for each grabber it is given, in a scrolling flow panel. The second
 * constructor creates the presenter, which supplies the grabbers through UpdateActionsList. Each
 * refresh rebuilds every button on the UI thread. A click is forwarded as ButtonClicked with that
 * button as the sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Recorder.Networking.EventArgs;

namespace Telviren.Recorder.Frontend.Tabs.Actions
{
    /// <summary>
    /// One button per "Action" grabber; a click is raised as ButtonClicked with the button, whose
    /// Tag holds the grabber.
    /// </summary>
    public class ActionsTab : UserControlView, IView
    {
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };

        public event EventHandler ButtonClicked;

        public ActionsTab()
        {
            Controls.Add(_panel);
        }

        public ActionsTab(IApplication application, ActionsTabButtonBar buttonBar)
            : this()
        {
            Presenter = new ActionsTabPresenter(this, application, buttonBar);
        }

        internal void UpdateActionsList(IEnumerable<GrabberInstance> grabbers)
        {
            // The sequence is read into a list on the calling thread, before the work moves to the
            // UI thread.
            var list = grabbers.ToList();
            Invoke(() =>
            {
                // Each update replaces all the buttons, and an empty sequence leaves the panel
                // empty.
                _panel.Controls.Clear();
                foreach (var grabber in list)
                {
                    var button = new Button { Text = grabber.Name, Tag = grabber, Width = 160, Height = 60 };
                    // The button is passed on as the sender, so a handler gets the grabber from
                    // its Tag.
                    button.Click += (s, e) => ButtonClicked?.Invoke(s, e);
                    _panel.Controls.Add(button);
                }
            });
        }
    }
}
