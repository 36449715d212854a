using System;
using Telviren.SDK.Interfaces.Networking;

namespace Telviren.SDK.Networking.ZeroMQ
{
    public class NetworkImageProvider : BaseNetworkImageProvider, INetworkImageProvider
    {
        public NetworkImageProvider()
        {
            // Every instance subscribes its own handler at construction, before any transport is
            // attached.
            NetworkStreamMessageEvent += NewNetworkStreamMessageEvent;
        }

        /// <summary>The input is not used, it is to just enforce implementation of interface method</summary>
        public void Open(string s)
        {
            throw new NotImplementedException("NetworkImageProvider");
        }

        /// <summary>
        /// Stop and Close run before base.Dispose, so both still act on an undisposed base object.
        /// </summary>
        public override void Dispose()
        {
            Stop();
            Close();
            base.Dispose();
        }
    }
}
