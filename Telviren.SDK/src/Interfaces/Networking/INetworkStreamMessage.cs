namespace Telviren.SDK.Interfaces.Networking
{
    /// <summary>
    /// A message received on a network stream; handlers cast it to the message type they read.
    /// </summary>
    public interface INetworkStreamMessage
    {
    }
}
