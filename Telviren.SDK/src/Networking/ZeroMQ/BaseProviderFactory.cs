/*
 * Builds BaseProvider instances wired to a ZeroMQ transport, choosing the transport from an
 * explicit enum, from a free-text name, or from the URL's port number. The enum overload does the
 * work: it gets a strategy and connection from StrategyProviderFactory, attaches both to a new
 * provider and opens the connection before returning.
 */
using System;
using System.Text.RegularExpressions;

namespace Telviren.SDK.Networking.ZeroMQ
{
    public class BaseProviderFactory
    {
        private StrategyProviderFactory strategyProvider = new StrategyProviderFactory();

        public BaseProvider Create(string url)
        {
            Regex _portFinder = new Regex(@"^(.*?)(\d+)(\D*)$");
            Match m = _portFinder.Match(url);
            if (m.Success)
            {
                switch (m.Groups[2].Value[0])
                {
                    case '4':
                        return Create(url, TransportStrategy.RequestReply);
                    case '5':
                        return Create(url, TransportStrategy.PublishSubscribe);
                }
            }
            // Any other leading digit, or a URL with no digits, yields a provider with no
            // connection or transport.
            return new BaseProvider();
        }

        public BaseProvider Create(string url, string transportStrategy)
        {
            TransportStrategy strategy;

            if (!BaseProviderFactory.TryParseTransportStrategy(transportStrategy, out strategy))
            {
                throw new ArgumentException(string.Format("Cannot parse transport strategy '{0}'",  transportStrategy), "transportStrategy");
            }

            return this.Create(url, strategy);
        }

        public BaseProvider Create(string url, TransportStrategy transportType)
        {
            BaseProvider provider = new BaseProvider();
            var strategy = strategyProvider.Create(url, transportType);
            provider.Connection = strategy.Connection;
            provider.TransportStrategy = strategy;
            // Opening here leaves the provider connected while its worker is still parked in HOLD.
            provider.Connection.Open();
            return provider;
        }

        private static bool TryParseTransportStrategy(string strategyName, out TransportStrategy strategy)
        {
            strategy = TransportStrategy.Unknown;
            if (string.IsNullOrEmpty(strategyName))
            {
                return false;
            }

            string strategyNameInUpperCase = strategyName.ToUpperInvariant();
            // Matches substrings regardless of case, so "publish-subscribe" and "PublishSubscribe"
            // both parse. A name containing all four words becomes PublishSubscribe because that
            // check runs first.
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

            return false;
        }
    }
}
