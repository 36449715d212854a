/*
 * Base presenter for tab views that can show a full-screen copy of their tab. On a docked
 * presenter, ToggleFullScreen blocks its stream subscriptions and opens a FullScreenForm with a
 * tab made by the tab's IFullScreenTabFactory; a second call unblocks them. On a full-screen
 * presenter, marked by a set DockedPresenter, it drops its own subscriptions, toggles the docked
 * presenter back and closes its form.
 */
using Telviren.Recorder.Frontend.Core.Controls;
using Telviren.Recorder.Frontend.Core.Utilities;
using Telviren.Recorder.Frontend.Interfaces;
using System.Windows.Forms;


namespace Telviren.Recorder.Frontend.Core
{
    public abstract class TabPresenter<TView> : Presenter<TView>, ITabPresenter where TView : Control, IView
    {
        protected bool FullScreen { get; set; }

        protected ITabPresenter DockedPresenter { get; set; }

        protected ITab Tab
        {
            get
            {
                // Read from the Tag of the form hosting the view; null when the view is on no form
                // or the tag holds no ITab.
                return View.FindForm()?.Tag as ITab;
            }
        }

        public bool IsFullScreenPresenter
        {
            get
            {
                return DockedPresenter != null;
            }
        }

        protected virtual Screen FullScreenScreen
        {
            get
            {
                return ScreenUtilities.GetScreen(0, 0);
            }
        }

        private object _toggleFullScreenLock = new object();

        protected TabPresenter(TView view, IApplication application)
            : base(view, application)
        {
            // A disposed tab drops its streams: their threads no longer deliver to its controls.
            view.Disposed += (s, e) => Close();
        }

        public void ToggleFullScreen()
        {
            lock (_toggleFullScreenLock)
            {
                // Look for docked presenter, remove docked presenter...
                if (DockedPresenter != null)
                {
                    Application.StreamsManager.UnsubscribeAll(this);
                    DockedPresenter.ToggleFullScreen();
                    var form = ControlUtilities.FindAncestor<FullScreenForm>(View);
                    if (form != null)
                    {
                        form.Close();
                    }
                }
                else
                {
                    // Without a tab or a factory nothing changes, but OnFullScreenChanged is still
                    // called with the current value.
                    if (Tab != null && Tab.Factory != null)
                    {
                        if (!FullScreen)
                        {
                            var fullScreenFactory = Tab.Factory as IFullScreenTabFactory;

                            if (fullScreenFactory != null)
                            {
                                // Only a factory that supports full screen switches the state;
                                // otherwise FullScreen stays false.
                                FullScreen = true;

                                Application.StreamsManager.Block(this);

                                var fullScreenForm = new FullScreenForm(
                                    fullScreenFactory.CreateTabForFullScreen(
                                            Application,
                                            this),
                                    FullScreenScreen);
                                fullScreenForm.Show();
                            }
                        }
                        else
                        {
                            Application.StreamsManager.Unblock(this);
                            FullScreen = false;
                        }
                    }
                }

                // Reached on every path while the lock is held.
                OnFullScreenChanged(FullScreen);
            }
        }

        protected virtual void OnFullScreenChanged(bool newValue)
        {
        }
    }
}
