using Telviren.SDK.Recorder.Networking.Commands;

namespace Telviren.SDK.Recorder.Networking
{
    /// <summary>
    /// Called by a RecvCommand with the message that it received, or with null when it waited in
    /// vain (see RecvCommand); the command is passed so that the callee can retry it.
    /// </summary>
    internal delegate void ReceiveHandlerInternal<T>(Command<T> command, byte[] message) where T : ZeroMQClientBase;
}
