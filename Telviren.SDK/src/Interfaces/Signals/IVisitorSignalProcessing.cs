/*
 * Visitor step that processes a whole ITelvirenRawSignal, passed to its Accept method.
 */
namespace Telviren.SDK.Interfaces.Signals
{
    public interface IVisitorSignalProcessing
    {
        void Process(ITelvirenRawSignal signal);
    }
}
