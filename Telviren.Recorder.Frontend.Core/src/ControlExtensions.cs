using System;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Core
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Reads a value from a control on its UI thread, waiting for it when called from another
        /// thread.
        /// </summary>
        public static TResult Get<TControl, TResult>(this TControl control, Func<TControl, TResult> getter) where TControl : Control
        {
            if (control.InvokeRequired)
            {
                return (TResult)control.Invoke(getter, control);
            }

            return getter(control);
        }
    }
}
