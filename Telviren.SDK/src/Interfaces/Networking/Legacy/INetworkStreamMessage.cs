namespace Telviren.SDK.Interfaces.Networking.Legacy
{
    /// <summary>
    /// A message received on a legacy network stream; handlers cast it to the message type they
    /// read.
    /// </summary>
    public interface INetworkStreamMessage
    {
    }
}
