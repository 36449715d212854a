/*
 * Builds network image providers from a URL and, optionally, a transport strategy. The
 * one-argument Create picks the strategy from the first digit of the last run of digits in the
 * URL. The string overload parses a loose strategy name. Both then go through the enum overload,
 * which asks StrategyProviderFactory for a transport, copies its connection onto a new
 * NetworkImageProvider and opens it.
 */
#region Using Directives

using System;
using System.Text.RegularExpressions;
using Telviren.SDK.Interfaces.Networking;
using Telviren.SDK.Networking.ZeroMQ.Transports;

#endregion

namespace Telviren.SDK.Networking.ZeroMQ
{
    public class NetworkImageProviderFactory : INetworkImageProviderFactory
    {
        private StrategyProviderFactory strategyProvider = new StrategyProviderFactory();
        private Regex _portFinder = new Regex(@"^(.*?)(\d+)(\D*)$");

        public INetworkImageProvider Create(string url)
        {
            var port = _portFinder.Match(url);
            // The first digit of that run picks the strategy: "5556" starts with '5', so
            // PublishSubscribe; "4000" starts with '4', so RequestReply.
            if (port.Success)
                switch (port.Groups[2].Value[0])
                {
                    case '4':
                        return Create(url, TransportStrategy.RequestReply);
                    case '5':
                        return Create(url, TransportStrategy.PublishSubscribe);
                }
            // Reached when the URL has no digits or the run starts with another digit; the
            // provider then has no transport and Open is not called.
            return new NetworkImageProvider();
        }

        public INetworkImageProvider Create(string url, string transportStrategy)
        {
            TransportStrategy strategy;
            // Failed parses throw instead of falling back to the URL heuristic.
            if (!TryParseTransportStrategy(transportStrategy, out strategy))
                throw new ArgumentException(string.Format("Cannot parse transport strategy '{0}'", transportStrategy),
                    "transportStrategy");

            return Create(url, strategy);
        }

        public INetworkImageProvider Create(string url, TransportStrategy transportType)
        {
            var network = new NetworkImageProvider();
            var transportStrategy = strategyProvider.Create(url, transportType);
            // Connection and TransportStrategy must both be assigned before Open so the provider
            // opens against this transport.
            network.Connection = transportStrategy.Connection;
            network.TransportStrategy = transportStrategy;
            network.Open();

            return network;
        }

        /// <summary>
        /// Matches by case-insensitive containment, so "publish-subscribe" and "PublishSubscribe"
        /// both parse but "pub" does not. Publish/subscribe is tested first and wins if a name
        /// holds all four words; null or empty gives false with Unknown.
        /// </summary>
        private static bool TryParseTransportStrategy(string strategyName, out TransportStrategy strategy)
        {
            strategy = TransportStrategy.Unknown;

            if (string.IsNullOrEmpty(strategyName))
                return false;

            var name = strategyName.ToUpperInvariant();
            if (name.Contains("PUBLISH") && name.Contains("SUBSCRIBE"))
            {
                strategy = TransportStrategy.PublishSubscribe;
                return true;
            }

            if (name.Contains("REQUEST") && name.Contains("REPLY"))
            {
                strategy = TransportStrategy.RequestReply;
                return true;
            }

            return false;
        }
    }
}
