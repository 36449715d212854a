using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Views.RenderStrategies
{
    /// <summary>
    /// Hands out the render strategy of a render mode.
    /// </summary>
    public interface IRenderStrategyProvider
    {
        IRenderStrategy<int> RenderStrategy(RenderMode mode);
    }
}
