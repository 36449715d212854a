/*
 * Creates INetworkCommandProvider instances on ZeroMQ transports with the same three entry points
 * as BaseProviderFactory: an explicit enum, a parsed name, or a guess from the URL's port. A
 * RouterDealer request returns null. The supported kinds get a NetworkCommandsProvider whose
 * connection and strategy come from StrategyProviderFactory, and its connection is opened before
 * return.
 */
using System.Text.RegularExpressions;
using Telviren.SDK.Interfaces.Networking;

namespace Telviren.SDK.Networking.ZeroMQ
{
    public class NetworkCommandProviderFactory : INetworkCommandProviderFactory
    {
        StrategyProviderFactory strategyProvider = new StrategyProviderFactory();

        public INetworkCommandProvider Create(string url)
        {
            Regex _portFinder = new Regex(@"^(.*?)(\d+)(\D*)$");
            Match m = _portFinder.Match(url);
            if (m.Success)
            {
                // The first digit of the URL's last digit run decides: '4' means request-reply and
                // '5' means publish-subscribe. Any other digit, or no digits at all, falls through
                // to an unconnected NetworkCommandsProvider.
                switch (m.Groups[2].Value[0])
                {
                    case '4':
                        return Create(url, TransportStrategy.RequestReply);
                    case '5':
                        return Create(url, TransportStrategy.PublishSubscribe);
                }
            }
            return new NetworkCommandsProvider();
        }

        public INetworkCommandProvider Create(string url, string transportStrategy)
        {
            TransportStrategy strategy;

            // A name that parses as router-dealer passes this check but then gets null from the
            // enum overload rather than an exception.
            if (!TryParseTransportStrategy(transportStrategy, out strategy))
            {
                throw new System.ArgumentException(string.Format("Cannot parse transport strategy '{0}'", transportStrategy), "transportStrategy");
            }

            return this.Create(url, strategy);
        }

        public INetworkCommandProvider Create(string url, TransportStrategy transportType)
        {
            switch (transportType)
            {
                // Not yet supported!
                case TransportStrategy.RouterDealer:
                    return null;

                // StrategyProviderFactory maps only RequestReply and PublishSubscribe; any other
                // value, such as Unknown, makes it throw ArgumentException.
                default:
                    NetworkCommandsProvider provider = new NetworkCommandsProvider();
                    var strategy = strategyProvider.Create(url, transportType);
                    provider.Connection = strategy.Connection;
                    provider.TransportStrategy = strategy;
                    provider.Connection.Open();
                    return provider;
            }
        }

        private static bool TryParseTransportStrategy(string strategyName, out TransportStrategy strategy)
        {
            strategy = TransportStrategy.Unknown;
            if (string.IsNullOrEmpty(strategyName))
            {
                return false;
            }

            string strategyNameInUpperCase = strategyName.ToUpperInvariant();
            if (strategyNameInUpperCase.Contains("PUBLISH") && strategyNameInUpperCase.Contains("SUBSCRIBE"))
            {
                strategy = TransportStrategy.PublishSubscribe;
                return true;
            }

            if (strategyNameInUpperCase.Contains("REQUEST") && strategyNameInUpperCase.Contains("REPLY"))
            {
                strategy = TransportStrategy.RequestReply;
                return true;
            }

            // This check runs last, so a name that also contains PUBLISH and SUBSCRIBE, or REQUEST
            // and REPLY, never yields RouterDealer.
            if (strategyNameInUpperCase.Contains("ROUTER") && strategyNameInUpperCase.Contains("DEALER"))
            {
                strategy = TransportStrategy.RouterDealer;
                return true;
            }

            return false;
        }
    }
}
