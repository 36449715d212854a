/*
 * Builds a networking client of the requested kind; PUSH_PULL yields a ZeroMQPushPullClient, whose
 * worker thread starts as it is constructed.
 */
using Telviren.SDK.Recorder.Interfaces.Networking;

namespace Telviren.SDK.Recorder.Networking
{
    public static class ZeroMQClientFactory
    {
        public enum ZeroMQClientTypes
        {
            PUSH_PULL
        }

        public static INetworkingClient Create(ZeroMQClientTypes type)
        {
            switch (type)
            {
                case ZeroMQClientTypes.PUSH_PULL:
                    return new ZeroMQPushPullClient();
                default:
                    break;
            }

            // Any value outside the enum, such as a cast integer, falls through to here, and the
            // caller gets null.
            return null;
        }
    }
}
