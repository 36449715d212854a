/*
 * Names a signal shift with integer shift, start and stop values.
 */
namespace Telviren.SDK.Interfaces.Signals
{
    public interface ISignalShift
    {
        int Shift { set; get; }
        int Start { set; get; }
        int Stop { set; get; }
        string Name { set; get; }
    }
}
