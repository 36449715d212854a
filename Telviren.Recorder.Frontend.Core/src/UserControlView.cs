/*
 * UserControl base for views. IView.Load is forwarded to the control's Load event, Initialized
 * fires once, the first time the control's parent changes, and Invoke runs an action on the
 * control's UI thread.
 */
using Telviren.Recorder.Frontend.Interfaces;
using System;
using System.Windows.Forms;


namespace Telviren.Recorder.Frontend.Core
{
    public class UserControlView : UserControl, IView
    {
        public IPresenter Presenter { get; protected set; }

        event EventHandler IView.Load
        {
            add { Load += value; }
            remove { Load -= value; }
        }

        public event EventHandler Initialized;

        private bool _initialized;

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            OnInitialized();
        }

        public virtual void OnInitialized()
        {
            if (_initialized)
                return;

            _initialized = true;

            if (Initialized != null)
            {
                Initialized(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Off the UI thread the action is posted with BeginInvoke and runs later, without waiting.
        /// If posting throws, for example because the control has no handle, the action is silently
        /// dropped.
        /// </summary>
        protected void Invoke(Action action)
        {
            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke(action);
                }
                catch (Exception)
                {
                    // Ignore;
                }
            }
            else
            {
                action();
            }
        }
    }
}
