/*
 * Holds one INetworkStreamMessage in a settable Message property, implementing
 * INetworkStreamMessageArgs.
 */
#region Using Directives

using Telviren.SDK.Interfaces.Networking;
using Telviren.SDK.Networking.ZeroMQ.Types;

#endregion

namespace Telviren.SDK.Networking.ZeroMQ
{
    public class NetworkStreamMessage : INetworkStreamMessageArgs
    {
        #region Properties

        public INetworkStreamMessage Message { get; set; }

        #endregion
    }
}
