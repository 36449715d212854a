using System.Windows.Forms;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Raises the mouse events of a control.
    /// </summary>
    public interface IHasMouseEvents
    {
        event MouseEventHandler MouseDown;

        event MouseEventHandler MouseMove;
    }
}
