/*
 * Pairs a fresh, unopened BaseConnection with a matching transport: RequestReply uses a REQ
 * socket, PublishSubscribe uses a SUB socket, and any other value throws ArgumentException. The
 * caller gets only the strategy, reaches the connection through its Connection property and must
 * open it itself.
 */
using System;
using Telviren.SDK.Networking.ZeroMQ.Transports;

namespace Telviren.SDK.Networking.ZeroMQ
{
    class StrategyProviderFactory
    {
        public ITransportStrategy Create(string url, TransportStrategy transportType)
        {
             ITransportStrategy strategy;
            var connection = new BaseConnection();

            switch (transportType)
            {
                case TransportStrategy.RequestReply:
                    connection.SocketType = SocketType.REQ;
                    strategy = new RequestReply();
                    break;
                case TransportStrategy.PublishSubscribe:
                    connection.SocketType = SocketType.SUB;
                    strategy = new PublishSubscribe();
                    break;
                default:
                    throw new ArgumentException("Unknown transport type");
            }

            connection.Url = url;
            strategy.Connection = connection;
            return strategy;
        }

    }
}
