/*
 * Holds a legacy network stream message for passing as event arguments.
 */
namespace Telviren.SDK.Networking.Legacy
{
    using Telviren.SDK.Interfaces.Networking.Legacy;

    public class NetworkStreamMessage : INetworkStreamMessageArgs
	{
        public INetworkStreamMessage Message { get; set; }
	}
}
