using System;
using System.Windows.Forms;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Takes the mouse events of a control, as handlers of that control's events.
    /// </summary>
    public interface IMouseMove
    {
        void MouseDown(object sender, MouseEventArgs e);

        void MouseUp(object sender, MouseEventArgs e);

        void MouseMove(object sender, MouseEventArgs e);

        void MouseWheel(object sender, MouseEventArgs e);

        void MouseLeave(object sender, EventArgs e);
    }
}
