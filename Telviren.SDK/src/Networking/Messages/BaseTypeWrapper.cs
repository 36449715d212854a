using Telviren.SDK.Interfaces.Networking;
using Telviren.SDK.ProtocolBuffers;

namespace Telviren.SDK.Networking.Messages
{
    /// <summary>
    /// A received protobuf BaseType, handed to the network stream's handlers.
    /// </summary>
    public class BaseTypeWrapper : INetworkStreamMessage
    {
        public BaseTypeWrapper(BaseType baseType)
        {
            BaseType = baseType;
        }

        public BaseType BaseType { get; private set; }
    }
}
