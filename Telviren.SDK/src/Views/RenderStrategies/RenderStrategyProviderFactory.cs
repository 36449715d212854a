/*
 * Public entry point for getting a render strategy provider while the concrete class stays
 * internal; each call builds a new provider, but all share the same static strategies.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Views.RenderStrategies.Providers;

namespace Telviren.SDK.Views.RenderStrategies
{
    public static class RenderStrategyProviderFactory
    {
        public static IRenderStrategyProvider Provider()
        {
            return InternalRenderStrategyProvider();
        }

        internal static IRenderStrategyProvider InternalRenderStrategyProvider()
        {
            return new Telviren.SDK.Views.RenderStrategies.Providers.RenderStrategyProvider();
        }
    }
}
